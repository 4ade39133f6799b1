/*
 * Holds a case file's wiki groups in one list and lets the container's read-only state be
 * overridden, notifying the case file when it changes. While read-only, adding children depends on
 * a case file setting. Pages are collected across every group, and the list is written and read
 * inside one WikiGroupContainer element after the base data.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data{
  [TypeDescription("Wiki Groups","Wiki Groups","Wiki grp. cont.")]
  public class WikiGroupContainer: ContainerEntity, ICanSetReadOnly{

    private EntityList<WikiGroup> _WikiGroups;

    public WikiGroupContainer(BowTieCaseFile b):base(b){
      this._WikiGroups = new EntityList<WikiGroup>(this,false);
    }
    
    [CollectionType(typeof(WikiGroup))]
    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]    
    public EntityList<WikiGroup> WikiGroups{
      get{
        return this._WikiGroups;
      }
    }

    public override Entity.ImageIndex TreeViewImageIndex{
      get{
        return Entity.ImageIndex.BallPurple;
      }
    }
    

    public void SetReadOnly(bool? value){
      // Assigning an equal value, including null over null, does nothing and raises no read-only
      // change event.
      if(value != this.readOnlyOverride){
        this.readOnlyOverride = value;
        this.OwningBowTieCaseFile.OnReadOnlyChanged(this, new EventArgs());
      }
    }

    public override bool AllowAddChildren{
      get{
        if(this.IsReadOnly){
          return this.OwningBowTieCaseFile.AllowAddWikiGroups;
        }else{
          return true;
        }
      }
    }

    internal IEnumerable<WikiPage> AllPages{
      get{
        // SelectMany is deferred, so pages are gathered from the groups as they are when the
        // result is enumerated.
        return this.WikiGroups.SelectMany(c=> c.AllWikiPages);
      }
    }

    internal override void Serialize(BowTieXmlWriter writer){
      writer.BeginElement("WikiGroupContainer");
      // Base data is written before the list, matching the order Deserialize reads them.
      base.Serialize(writer);
      writer.WriteEntityList(this.WikiGroups, "WikiGroups");
      writer.EndElement();
    }

    internal override void Deserialize(XmlCaseReader reader){
      reader.BeginElement("WikiGroupContainer");
      base.Deserialize(reader);
      reader.ReadEntityList(this.WikiGroups, "WikiGroups");
      reader.EndElement();
    }
  }
}
