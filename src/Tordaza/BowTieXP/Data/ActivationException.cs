using System;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The case file API was used outside the running program.
    /// </summary>
    public class ActivationException : ApplicationException
    {
        public ActivationException(string message)
            : base(message)
        {
        }
    }
}
