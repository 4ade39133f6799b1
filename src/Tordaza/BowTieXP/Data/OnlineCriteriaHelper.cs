using System;
using System.Drawing;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The online criteria of a system: working out its status from the counts of its online,
    /// offline and unknown sub-systems and parts, and saving the criteria with it.
    /// </summary>
    public static class OnlineCriteriaHelper
    {
        /// <summary>
        /// Online when the active rules hold (both with And, one with Or): at least the given
        /// number (or percentage) online, no more than the given number (or percentage) offline.
        /// Offline when they do not; Unknown without sub-systems or active rules.
        /// </summary>
        public static OnlineStatus CalculateStatus(IHasOnlineCriteria criteria, int onlineCount, int offlineCount, int unknownCount)
        {
            int total = onlineCount + offlineCount + unknownCount;
            if (total == 0 || !criteria.AnyRuleActive)
                return OnlineStatus.Unknown;

            bool? atLeastOnline = null;
            if (criteria.AtLeastOnlineRuleActive)
                atLeastOnline = Measure(onlineCount, total, criteria.AtLeastOnlineIsPercentage) >= criteria.AtLeastOnline;
            bool? noMoreThanOffline = null;
            if (criteria.NoMoreThanOfflineRuleActive)
                noMoreThanOffline = Measure(offlineCount, total, criteria.NoMoreThanOfflineIsPercentage) <= criteria.NoMoreThanOffline;

            bool met;
            if (atLeastOnline.HasValue && noMoreThanOffline.HasValue)
                met = criteria.OnlineCriteriaCombiningRule == OnlineCriteriaCombiningRuleEnum.And
                    ? atLeastOnline.Value && noMoreThanOffline.Value
                    : atLeastOnline.Value || noMoreThanOffline.Value;
            else
                met = atLeastOnline ?? noMoreThanOffline.Value;
            return met ? OnlineStatus.Online : OnlineStatus.Offline;
        }

        private static decimal Measure(int count, int total, bool isPercentage)
        {
            return isPercentage ? 100m * count / total : count;
        }

        /// <summary>
        /// Element order here must match ReadCriteria.
        /// </summary>
        internal static void WriteCriteria(BowTieXmlWriter writer, IHasOnlineCriteria criteria)
        {
            writer.BeginElement("OnlineCriteria");
            writer.WriteValue("AtLeastOnlineRuleActive", criteria.AtLeastOnlineRuleActive);
            writer.WriteValue("AtLeastOnlineIsPercentage", criteria.AtLeastOnlineIsPercentage);
            writer.WriteValue("AtLeastOnline", criteria.AtLeastOnline);
            writer.WriteValue("NoMoreThanOfflineRuleActive", criteria.NoMoreThanOfflineRuleActive);
            writer.WriteValue("NoMoreThanOfflineIsPercentage", criteria.NoMoreThanOfflineIsPercentage);
            writer.WriteValue("NoMoreThanOffline", criteria.NoMoreThanOffline);
            writer.WriteValue("OnlineCriteriaCombiningRule", criteria.OnlineCriteriaCombiningRule.ToString());
            writer.WriteValue("IsAvailable", criteria.IsAvailable);
            writer.WriteValue("NotAvailableMessage", criteria.NotAvailableMessage);
            writer.EndElement();
        }

        internal static void ReadCriteria(XmlCaseReader reader, IHasOnlineCriteria criteria)
        {
            reader.BeginElement("OnlineCriteria");
            criteria.AtLeastOnlineRuleActive = reader.ReadBoolElement("AtLeastOnlineRuleActive");
            criteria.AtLeastOnlineIsPercentage = reader.ReadBoolElement("AtLeastOnlineIsPercentage");
            criteria.AtLeastOnline = reader.ReadDecimalElement("AtLeastOnline");
            criteria.NoMoreThanOfflineRuleActive = reader.ReadBoolElement("NoMoreThanOfflineRuleActive");
            criteria.NoMoreThanOfflineIsPercentage = reader.ReadBoolElement("NoMoreThanOfflineIsPercentage");
            criteria.NoMoreThanOffline = reader.ReadDecimalElement("NoMoreThanOffline");
            criteria.OnlineCriteriaCombiningRule = (OnlineCriteriaCombiningRuleEnum)Enum.Parse(typeof(OnlineCriteriaCombiningRuleEnum), reader.ReadStringElement("OnlineCriteriaCombiningRule"));
            criteria.IsAvailable = reader.ReadBoolElement("IsAvailable");
            criteria.NotAvailableMessage = reader.ReadStringElement("NotAvailableMessage");
            reader.EndElement();
        }
    }

    public static class IHasOnlineCriteriaExtensions
    {
        /// <summary>
        /// True when no rule is switched on and the item is in service, so no status can be
        /// worked out.
        /// </summary>
        public static bool NoCriteriaSet(IHasOnlineCriteria criteria)
        {
            return !criteria.AnyRuleActive && criteria.IsAvailable;
        }
    }

    /// <summary>
    /// How an online status is shown: its text, abbreviation and colours.
    /// </summary>
    public static class OnlineStatusExtensions
    {
        public static string Text(this OnlineStatus status)
        {
            switch (status)
            {
                case OnlineStatus.Online: return "Online";
                case OnlineStatus.Offline: return "Offline";
                default: return LocalizedStrings.Unknown;
            }
        }

        public static string Abbr(this OnlineStatus status)
        {
            switch (status)
            {
                case OnlineStatus.Online: return "On";
                case OnlineStatus.Offline: return "Off";
                default: return "?";
            }
        }

        public static Color Color(this OnlineStatus status)
        {
            switch (status)
            {
                case OnlineStatus.Online: return BowTieCaseFile.ColorOnline;
                case OnlineStatus.Offline: return BowTieCaseFile.ColorOffline;
                default: return System.Drawing.Color.Gray;
            }
        }

        /// <summary>
        /// The colour of a status reached although some sub-systems are not online.
        /// </summary>
        public static Color Amber(this OnlineStatus status)
        {
            return BowTieCaseFile.ColorAmber;
        }

        public static Color NoCriteriaSetColor(this OnlineStatus status)
        {
            return BowTieCaseFile.ColorNoOnlineCriteriaSet;
        }
    }
}
