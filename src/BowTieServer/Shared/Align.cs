/*
 * Horizontal alignment choice with fixed values Left = 0 and Center = 1.
 */
using BowTieServer.Web.Shared;
using System.Reflection;

namespace BowTieServer.Shared
{
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    [TypeScriptDTO]
    public enum Align { Left = 0, Center = 1 }
}
