using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Data.UI
{
    /// <summary>
    /// What is being dragged: the entities (of EntityType, or Entity for mixed ones), the control
    /// the drag started in, and for a drag out of the scrap book its items (Tag), the mouse button
    /// and where the drag began. It is put in the drag data under typeof(DragInfo).
    /// </summary>
    public class DragInfo
    {
        private readonly Type entityType;
        private readonly object dragSource;
        private readonly List<Entity> entities = new List<Entity>();

        public DragInfo(Type entityType, object dragSource)
        {
            this.entityType = entityType;
            this.dragSource = dragSource;
        }

        public Type EntityType
        {
            get { return entityType; }
        }

        public object DragSource
        {
            get { return dragSource; }
        }

        public List<Entity> Entities
        {
            get { return entities; }
        }

        public object Tag { get; set; }

        public MouseButtons MouseButtons { get; set; }

        public Point DragOrigin { get; set; }

        /// <summary>Lets go of the dragged entities and items once the drag is over.</summary>
        public void Clear()
        {
            entities.Clear();
            Tag = null;
        }
    }
}
