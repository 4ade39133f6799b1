/*
 * Asks the plugin manager's custom editor pages whose applicable type exactly matches the runtime
 * type of the first entity. ShouldPreventEdit blocks editing when a matching page vetoes it or
 * when more than one page offers a replacement editor. CollectEditorControls sorts the non-null
 * controls from matching pages into the three caller-supplied lists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.DirectoryServices;
using Tordaza.BowTieXP.Data;
using Northwoods.Go;
using SpreadsheetGear;
using System.Net.Security;
using System.Runtime.CompilerServices;
using Tordaza.BowTieXP.Data.Plugins;
using ICustomEditorControl = Tordaza.BowTieXP.Data.Plugins.ICustomEditorControl;

namespace ActionEnumeration {
	internal sealed class CustomEditorHelper {
		internal static bool ShouldPreventEdit(List<Entity> entities, IBowTieList list) {
			bool preventEdit = false;

			int count = 0;

			// Only the first entity's type is used, and an empty list throws here.
			Type type = entities[0].GetType();
			//check with plugins if we can edit this object
			foreach(CustomEditorPage cep in PluginManager.Inst.CustomEditorPages) {
				if(cep.ApplicableType == type) {
					preventEdit = cep.PreventEdit(entities, list);
					// A veto ends the loop, so later pages are neither asked nor counted.
					if(preventEdit == true) {
						//prevent showing editor
						break;
					} else if(cep.HaveReplacementEditor(entities, list)) count++;
				}
			}
			// Two or more replacement editors block editing even without a veto.
			if(count > 1) return true;

			return preventEdit;
		}

		internal static void CollectEditorControls(List<Entity> entities, IBowTieList list, List<ICustomEditorControl> replacementEditors, List<ICustomEditorControl> generalControls, List<ICustomEditorControl> tabControls) {
			Type type = entities[0].GetType();
			foreach(CustomEditorPage cep in PluginManager.Inst.CustomEditorPages) {
				if(cep.ApplicableType == type) {
					ICustomEditorControl cec = cep.GetCustomEditorControl(entities, list);
					if(cec != null) {
						if(cec is IReplacementEditorControl) {
							replacementEditors.Add(cec);
						} else {
							// A null or empty tab name sends the control to the general list.
							if(cec.TabName == null || cec.TabName.Length == 0) {
								generalControls.Add(cec);
							} else {
								tabControls.Add(cec);
							}
						}
					}
				}
			}

		}
	}
}
