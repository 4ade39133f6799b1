/*
 * Kinds of element a bow-tie diagram item can be, exported as a TypeScript DTO.
 */
using BowTieServer.Web.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Reflection;

namespace BowTieServer.Shared
{
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    [TypeScriptDTO]
    public enum BowType
    {
        /// <summary>
        /// Values are implicit and start at zero in declaration order: None = 0, Hazard = 1, and so
        /// on up to TopEvent = 17. Inserting or reordering members therefore changes what any
        /// stored integer means.
        /// </summary>
        None
        , Hazard
        , Threat
        , Consequence
        , BowTieControl
        , EscalationFactor
        , Action
        , Activity
        , BarrierGroup
        , ActiveFailure
        , Precondition
        , LatentFailure
        , BscatCausation
        , BfaCausation
        , TripodCausation
        , VirtualAction
        , EqTopEvent
        , TopEvent
    }
}
