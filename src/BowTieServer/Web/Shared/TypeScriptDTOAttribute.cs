/*
 * Marker attribute with no members; its text argument is accepted and discarded.
 */
using System;

namespace BowTieServer.Web.Shared
{
    public class TypeScriptDTOAttribute : Attribute
    {
        public TypeScriptDTOAttribute()
        {

        }

        public TypeScriptDTOAttribute(string text)
        {

        }
    }
}
