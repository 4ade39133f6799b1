using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// One control of an editor and the name of the entity property it edits.
    /// </summary>
    public class PropertyBinding
    {
        public PropertyBinding(Control boundControl, string entityPropertyName)
        {
            BoundControl = boundControl;
            EntityPropertyName = entityPropertyName;
        }

        public Control BoundControl { get; private set; }

        public string EntityPropertyName { get; private set; }
    }

    /// <summary>
    /// The controls of an entity editor, each with the entity property it edits (its tag); the
    /// editor's EditorHelper loads and saves the values through it.
    /// </summary>
    public class ControlCaptionMap
    {
        private readonly List<PropertyBinding> bindings = new List<PropertyBinding>();

        /// <summary>
        /// Binds the control to the property; a control added again gets the new property.
        /// </summary>
        public void Add(Control control, string propertyName)
        {
            bindings.RemoveAll(b => b.BoundControl == control);
            bindings.Add(new PropertyBinding(control, propertyName));
        }

        public IEnumerable<PropertyBinding> Bindings
        {
            get { return bindings; }
        }

        /// <summary>
        /// The control bound to the property, or null.
        /// </summary>
        public Control GetControl(string propertyName)
        {
            return bindings.Where(b => b.EntityPropertyName == propertyName).Select(b => b.BoundControl).FirstOrDefault();
        }
    }
}
