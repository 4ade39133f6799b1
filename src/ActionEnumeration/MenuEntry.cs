using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    /// <summary>
    /// One item of an incident event's "follow on in the bow tie" menu: the event it starts from,
    /// the bow-tie entity (consequence, threat or hazard) the new event stands for, the barriers
    /// that lie on the way there, and the menu text. The entities already reached from the event
    /// come along, so the new event is not linked to one of them twice.
    /// </summary>
    internal sealed class MenuEntry
    {
        private readonly BaseIncidentEvent sourceEvent;
        private readonly Entity targetEntity;
        private readonly IList<BowTieControl> controls;
        private readonly string text;
        private readonly List<Entity> reachedEntities;

        public MenuEntry(BaseIncidentEvent sourceEvent, Entity targetEntity, IList<BowTieControl> controls, string text, List<Entity> reachedEntities)
        {
            this.sourceEvent = sourceEvent;
            this.targetEntity = targetEntity;
            this.controls = controls;
            this.text = text;
            this.reachedEntities = reachedEntities;
        }

        /// <summary>The event the new event follows (or precedes).</summary>
        public BaseIncidentEvent SourceEvent { get { return sourceEvent; } }

        /// <summary>The bow-tie entity the new event is made equivalent to.</summary>
        public Entity TargetEntity { get { return targetEntity; } }

        /// <summary>The bow-tie barriers between the two events.</summary>
        public IList<BowTieControl> Controls { get { return controls; } }

        /// <summary>The menu text.</summary>
        public string Text { get { return text; } }
    }
}
