/*
 * Contract for items that hold online-criteria rule settings, namely an at-least-online rule and a
 * no-more-than-offline rule joined by a combining rule. It also exposes read-only results: status,
 * amber flag, sub-system counts and display text.
 */
namespace Tordaza.BowTieXP.Data
{
    public interface IHasOnlineCriteria
    {
        bool AtLeastOnlineRuleActive { get; set; }
        bool AtLeastOnlineIsPercentage { get; set; }
        /// <summary>
        /// The threshold is a decimal, so one field can hold either a count or a percentage, as the
        /// matching IsPercentage flag indicates.
        /// </summary>
        decimal AtLeastOnline { get; set; }
        bool NoMoreThanOfflineRuleActive { get; set; }
        bool NoMoreThanOfflineIsPercentage { get; set; }
        decimal NoMoreThanOffline { get; set; }
        OnlineCriteriaCombiningRuleEnum OnlineCriteriaCombiningRule { get; set; }
        /// <summary>
        /// AnyRuleActive has only a getter, so implementations derive it rather than callers
        /// setting it.
        /// </summary>
        bool AnyRuleActive { get; }

        bool IsAvailable { get; set; }
        string NotAvailableMessage { get; set; }

        void CalculateOnlineStatus();

        OnlineStatus Status { get; }
        bool IsAmber { get; }
        int SubSystemsOnlineCount { get; }
        int SubSystemsOfflineCount { get; }
        int SubSystemsUnknownCount { get; }
        TextAndColor OnlineStatusInfo { get; }
    }
}
