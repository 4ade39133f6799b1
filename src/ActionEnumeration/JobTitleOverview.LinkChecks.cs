using System;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration {
	internal sealed partial class JobTitleOverview {
		/// <summary>
		/// Whether the job title is set as a property of some entity of exactly that type that is not on the
		/// clipboard, so its folder has rows.
		/// </summary>
		private bool CheckForOrphanEntities(JobTitle jobTitle, Type type) {
			foreach(PropertyBackLink propertyOwner in jobTitle.PropertyBackLinks) {
				if(!propertyOwner.IsOnClipboard && propertyOwner.PropertyOwner.GetType() == type) return true;
			}
			return false;
		}

		/// <summary>
		/// Whether the entity is linked from some entity of exactly that type that is not on the clipboard.
		/// </summary>
		private bool CheckBackLinksForEntity(Entity entity, Type type) {
			foreach(BackLink backLink in entity.BackLinks) {
				if(!backLink.IsOnClipboard && backLink.Parent.GetType() == type) return true;
			}
			return false;
		}
	}
}
