/*
 * Declares a sealed ApplicationException subtype that carries only a message.
 */
using System;

namespace Tordaza.BowTieXP.Notifications {
internal sealed class 
BowTieException : System.ApplicationException
{
public BowTieException(string message) : base(message)
{
}

}
}
