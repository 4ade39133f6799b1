using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// One finding of Entity.Validate: the entity, the property at fault and the message.
    /// </summary>
    public class ValidationError
    {
        private readonly Entity entity;
        private readonly string propertyName;
        private readonly string errorMessage;

        public ValidationError(Entity entity, string propertyName, string errorMessage)
        {
            this.entity = entity;
            this.propertyName = propertyName;
            this.errorMessage = errorMessage;
        }

        public ValidationError(string propertyName, string errorMessage)
            : this(null, propertyName, errorMessage)
        {
        }

        public Entity Entity
        {
            get { return entity; }
        }

        public string PropertyName
        {
            get { return propertyName; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
        }

        /// <summary>
        /// Joins several result arrays into one, in order; null arrays are skipped.
        /// </summary>
        public static ValidationError[] Merge(List<ValidationError[]> errors)
        {
            List<ValidationError> all = new List<ValidationError>();
            foreach (ValidationError[] part in errors)
                if (part != null)
                    all.AddRange(part);
            return all.ToArray();
        }
    }
}
