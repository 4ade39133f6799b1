/*
 * Declares four exception types, all deriving from ApplicationException, for refused changes:
 * adding children, editing a read-only entity, an entity with read-only children, and a read-only
 * case file. Each one's parameterless constructor chains to its message constructor with a fixed
 * default text, so callers can throw with or without their own message.
 */
using System;

#region Exceptions

namespace Tordaza.BowTieXP.Data
{
    #region EntityAllowAddChildrenException

    public class EntityAllowAddChildrenException : ApplicationException
    {
        public EntityAllowAddChildrenException() :
            this("Adding children on this entity is not allowed")
        {

        }

        /// <summary>
        /// Passes the caller's text straight to ApplicationException; the parameterless form above
        /// reaches the base class through this constructor.
        /// </summary>
        public EntityAllowAddChildrenException(string message) :
            base(message)
        {

        }
    }
    #endregion


    #region EntityReadOnlyException

    public class EntityReadOnlyException : ApplicationException
    {
        public EntityReadOnlyException() :
            this("Entity is read only")
        {

        }

        public EntityReadOnlyException(string message) :
            base(message)
        {

        }
    }

    #endregion

    #region HasReadOnlyChildrenException

    public class HasReadOnlyChildrenException : ApplicationException
    {
        public HasReadOnlyChildrenException() :
            this("Entity is has read only children")
        {
        }

        public HasReadOnlyChildrenException(string message) :
            base(message)
        {
        }
    }

    #endregion

    #region BowTieCaseFileReadOnlyException

    public class BowTieCaseFileReadOnlyException : ApplicationException
    {
        public BowTieCaseFileReadOnlyException() :
            this("BowTieCaseFile is read only")
        {
        }

        public BowTieCaseFileReadOnlyException(string message) :
            base(message)
        {
        }
    }

    #endregion

}
#endregion
