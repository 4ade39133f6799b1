namespace Tordaza.SoftwareActivation
{
    /// <summary>
    /// Customer id held in bits 22 to 31 of a customer-locked activation code. The checkers test
    /// a raw uint with Enum.IsDefined, so the underlying type must stay uint.
    /// </summary>
    public enum CustomerId : uint
    {
        None = 0,
        BowTieServer = 1,
    }
}
