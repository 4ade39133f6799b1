/*
 * Decides whether dragged entities or clipboard clips can be dropped onto a target entity, and
 * builds the user-facing text describing what the drop would do. Every public method first asks
 * DropHelper for an array of drop specs for the target and the dragged items. GetPrompt then sorts
 * those specs by action into three type lists and turns each non-empty list into one sentence plus
 * a combined DragDropEffects value. The execute methods pass the confirmation text to
 * DropHelper.Drop, together with a callback that opens SetAsPropertyDialog to pick properties.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using System.Linq;

namespace ActionEnumeration
{
	public static class DragDropLogic
	{
		public static bool CanDropEntities(Entity itemUnderDrop, IBowTieList itemList, List<Entity> itemsBeingDragged, out DragDropEffects effect, out string res, out string confs)
		{
			DropHelper.DropSpec[] drops = DropHelper.GetDropSpecs(itemUnderDrop, itemList, itemsBeingDragged);
			GetPrompt(itemUnderDrop, drops, out res, out confs, out effect);
			// Only one spec needs an action for this to return true, whereas GetPrompt blanks the
			// prompts and effect if any spec has none.
			return drops.Any(s => s.Action != DropHelper.DropAction.None);
		}
		public static bool CanDropClips(Entity itemUnderDrop, IBowTieList itemList, List<ClipEntity> clip, bool allowCoercion, bool allowExtraction, out DragDropEffects effect, out string res, out string confs)
		{
			DropHelper.DropSpec[] drops = DropHelper.GetDropSpecs(itemUnderDrop, itemList, clip, allowCoercion, allowExtraction);
			GetPrompt(itemUnderDrop, drops, out res, out confs, out effect);
			return drops.Any(s => s.Action != DropHelper.DropAction.None);
		}
		static void GetPrompt(Entity itemUnderDrop, DropHelper.DropSpec[] drops, out String resPrompt, out String confPrompt, out DragDropEffects effect)
		{
            // An empty array, or any spec with no action, gives empty prompts and no effect. This
            // check also means the switch below never sees DropAction.None.
            if (drops.Length == 0 || drops.Any(s => s.Action == DropHelper.DropAction.None))
            {
                effect = DragDropEffects.None;
                resPrompt = "";
                confPrompt = "";
            }
            else
            {
                // Each list keeps distinct types for one action category. AddAsNewChild and
                // AddAsCoercedChild share addTypes, so together they produce a single "add"
                // sentence.
                List<Type> optionalChildTypes = new List<Type>();
                List<Type> propertyTypes = new List<Type>();
                List<Type> addTypes = new List<Type>();
                foreach (DropHelper.DropSpec drop in drops)
                {
                    switch (drop.Action)
                    {
                        case DropHelper.DropAction.AddAsNewChild:
                        case DropHelper.DropAction.AddAsCoercedChild:
                            if (!addTypes.Contains(drop.EntityType))
                                addTypes.Add(drop.EntityType);
                            break;
                        case DropHelper.DropAction.AddAsLinkedChild:
                            if (!optionalChildTypes.Contains(drop.EntityType))
                                optionalChildTypes.Add(drop.EntityType);
                            break;
                        case DropHelper.DropAction.SetAsLookUpProperty:
                            if (!propertyTypes.Contains(drop.EntityType))
                                propertyTypes.Add(drop.EntityType);
                            break;
                        case DropHelper.DropAction.None:
                        default:
                            // Only reached for DropAction values this switch does not list, since
                            // None was filtered out above.
                            throw new ApplicationException("Undefined drop specification");
                    }
                }
                GetPrompt(itemUnderDrop, optionalChildTypes, propertyTypes, addTypes, out resPrompt, out confPrompt, out effect);
            }
        }

		static void GetPrompt(Entity itemUnderDrop, List<Type> optionalChildTypes, List<Type> propertyTypes, List<Type> addTypes, out String resPrompt, out String confPrompt, out DragDropEffects effect)
		{
			resPrompt = "";
			confPrompt = "";
			effect = DragDropEffects.None;

			// With no target, all outputs keep their empty and None defaults.
			if (itemUnderDrop == null) return;

			int olCount = 0;
			if (optionalChildTypes != null)
				olCount = optionalChildTypes.Count;

			int lkCount = 0;
			if (propertyTypes != null)
				lkCount = propertyTypes.Count;

			int aCount = 0;
			if (addTypes != null)
				aCount = addTypes.Count;
			// The owning case file supplies the type descriptions used in the type lists.
			BowTieCaseFile bt = itemUnderDrop.OwningBowTieCaseFile;
			StringBuilder resBuilder = new StringBuilder("");
			StringBuilder confBuilder = new StringBuilder("");
			if (olCount > 0)
			{
				effect |= DragDropEffects.Link;
				String typeList = "";

				// Joins the descriptions with no separator before the first, the localized "and"
				// before the last, and ", " between the rest. For example, types A, B and C give
				// "A, B and C", while A and B give "A and B".
				for (int j = 0; j < optionalChildTypes.Count; j++)
				{
					Type t = optionalChildTypes[j];
					String and = "";
					if (j == 0)
						and = "";
					else if (j == (optionalChildTypes.Count - 1))
						and = " " + ResourceStrings.DndUtils_And + " ";
					else
						and = ", ";

					typeList += and + bt.GetPluralTypeDescription(t);
				}

				// The extra string-table prefix is added only when another category also produces
				// a sentence.
				string typePrefix4Res = "";
				if (lkCount > 0 || aCount > 0)
				{
					typePrefix4Res = StringTable.GetResourceString(380910);
				}
				string resText1 = string.Format(StringTable.GetResourceString(5159) + typePrefix4Res + ResourceStrings.DndUtils_AssignTheDragged0AsLinks, typeList);
				string confText1 = string.Format(ResourceStrings.DndUtils_AssignTheDropped0AsLinks, typeList);
				resBuilder.Append(resText1);
				// Puts a space before each confirmation sentence after the first, so the sentences
				// read as one string.
				if (confBuilder.Length > 0)
					confBuilder.Append(" ");
				confBuilder.Append(confText1);
			}

			if (lkCount > 0)
			{
				effect |= DragDropEffects.Link;
				String typeList = "";

				for (int j = 0; j < propertyTypes.Count; j++)
				{
					Type t = propertyTypes[j];
					String and = "";
					if (j == 0)
						and = "";
					else if (j == (propertyTypes.Count - 1))
						and = " " + ResourceStrings.DndUtils_And + " ";
					else
						and = ", ";
					// Property types use the singular description, while link and add types use
					// the plural one.
					typeList += and + bt.GetTypeDescription(t);
				}

				// Strips any trailing whitespace and commas from the joined list.
				typeList = typeList.TrimEnd().TrimEnd(new char[] { ',' });
				string typePrefix4Res = "";
				if (olCount > 0 || aCount > 0)
				{
					typePrefix4Res = StringTable.GetResourceString(380910);
				}

				string resText1 = string.Format(StringTable.GetResourceString(5159) + typePrefix4Res + ResourceStrings.DndUtils_SetTheDragged0AsPropertyValue, typeList);
				string confText1 = string.Format(ResourceStrings.DndUtils_SetTheDropped0AsPropertyValue, typeList);
				resBuilder.Append(resText1);
				if (confBuilder.Length > 0) confBuilder.Append(" ");
				confBuilder.Append(confText1);
			}

			if (aCount > 0)
			{
				// Adding children maps to Copy, while links and property values both map to Link.
				// The flags are ORed, so a drop that both links and adds gives Link | Copy.
				effect |= DragDropEffects.Copy;
				String typeList = "";

				for (int j = 0; j < addTypes.Count; j++)
				{
					Type t = addTypes[j];
					String and = "";
					if (j == 0)
						and = "";
					else if (j == (addTypes.Count - 1))
						and = " " + ResourceStrings.DndUtils_And + " ";
					else
						and = ", ";
					typeList += and + bt.GetPluralTypeDescription(t);
				}
				string typePrefix4Res = "";
				if (olCount > 0 || lkCount > 0)
				{
					typePrefix4Res = StringTable.GetResourceString(380910);
				}

				string resText1 = string.Format(StringTable.GetResourceString(5159) + typePrefix4Res + ResourceStrings.DndUtils_AddTheDragged0AsChildS, typeList);
				string confText1 = string.Format(ResourceStrings.DndUtils_AddTheDropped0AsChildS, typeList);
				resBuilder.Append(resText1);
				if (confBuilder.Length > 0)
					confBuilder.Append(" ");
				confBuilder.Append(confText1);
			}
			// Appends the target's type description and text to the confirmation text with no
			// separator. Trim then removes any leading or trailing spaces from both prompts.
			string nuPart = string.Format(ResourceStrings.DndUtils_Of01, itemUnderDrop.GetTypeDescription(), itemUnderDrop.Text);
			confBuilder.Append(nuPart);
			resPrompt = resBuilder.ToString().Trim();
			confPrompt = confBuilder.ToString().Trim();
		}

		/// <summary>
		/// The specs are recomputed here only to rebuild the confirmation text. The resolution
		/// prompt and the effect are discarded, and stext is the confirmation prompt passed to
		/// Drop.
		/// </summary>
		public static void ExecuteDrop(IWin32Window owner, Entity itemUnderDrop, IBowTieList itemList, List<Entity> entityObjects)
		{
			string scase;
			string stext;
			DragDropEffects effect;
			DropHelper.DropSpec[] drops = DropHelper.GetDropSpecs(itemUnderDrop, itemList, entityObjects);
			GetPrompt(itemUnderDrop, drops, out scase, out stext, out effect);
			DropHelper.Drop(itemUnderDrop, itemList, entityObjects, stext, new DropHelper.PropertyResolveDelegate((targetEntity, values, propInfo) => AskForParameter(owner, targetEntity, values, propInfo)));
		}
		public static List<Entity> ExecuteClipDrop(IWin32Window owner, Entity itemUnderDrop, IBowTieList itemList, List<ClipEntity> entityObjects, bool allowCoercion, bool allowExtraction, List<string> deletes)
		{
			string scase;
			string stext;
			DragDropEffects effect;
			DropHelper.DropSpec[] drops = DropHelper.GetDropSpecs(itemUnderDrop, itemList, entityObjects, allowCoercion, allowExtraction);
			GetPrompt(itemUnderDrop, drops, out scase, out stext, out effect);
			// This clip variant forwards the coercion and extraction flags, false, and the deletes
			// list to DropHelper.Drop, and returns whatever entity list Drop returns.
			return DropHelper.Drop(itemUnderDrop, itemList, entityObjects, allowCoercion, allowExtraction, false, deletes, stext, new DropHelper.PropertyResolveDelegate((targetEntity, values, propInfo) => AskForParameter(owner, targetEntity, values, propInfo)));
		}

		/// <summary>
		/// Shows a modal property dialog owned by the given window. It returns the chosen
		/// properties on OK and null for any other result. The using block disposes of the dialog
		/// on both paths.
		/// </summary>
		private static EntityPropertyInfo[] AskForParameter(IWin32Window owner, Entity targetEntity, Object[] values, EntityPropertyInfo[] propInfo)
		{
			using (SetAsPropertyDialog pb = new SetAsPropertyDialog())
			{
				pb.ConfigureForDrop(targetEntity, values, propInfo);
				if (pb.ShowDialog(owner) == DialogResult.OK)
					return pb.GetSelectedProperties();
			}
			return null;
		}
	}
}
