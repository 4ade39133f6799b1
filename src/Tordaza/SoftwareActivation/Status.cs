namespace Tordaza.SoftwareActivation
{
    /// <summary>
    /// State of an activation check. Only Activated and the two Warn... states count as activated
    /// (ActivationResult.IsActivated); every other state is a refusal.
    /// </summary>
    public enum Status
    {
        NotInitialized,
        Activated,
        WarningTooManyUsersInGroup,
        WarnTerminalServerNoGroupLock,
        ErrorMissing,
        ErrorInvalid,
        ErrorInternal,
        ErrorClock,
        ErrorExpired,
        ErrorExpiryTooLong,
        ErrorWrongHost,
        ErrorNotMember,
        ErrorTooManyUsersInGroup,
        ErrorDomainUsers,
        ErrorTerminalServerNoGroupLock,
    }
}
