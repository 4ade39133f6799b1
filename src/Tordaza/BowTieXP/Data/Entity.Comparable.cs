using System;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Entities sort by their CompareTo (by text), as the case-file compare sorts its lists.
    /// </summary>
    public abstract partial class Entity : IComparable<Entity>
    {
    }
}
