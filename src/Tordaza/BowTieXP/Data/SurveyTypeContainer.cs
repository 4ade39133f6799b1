/*
 * Holds the case file's survey types in one owned list and writes or reads them as Entries inside
 * a SurveyTypes element. Its read-only state is not its own but follows the case file's lookup
 * table container.
 */
using System.Collections.Concurrent;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
  [TypeDescription("Survey Types", "Survey Types", "Surv. Tpes")]
  public class SurveyTypeContainer : ContainerEntity
  {
    private EntityList<SurveyType> _surveyTypes;

    public SurveyTypeContainer(BowTieCaseFile owningBowTieCaseFile)
      : base(owningBowTieCaseFile)
    {
      _surveyTypes = new EntityList<SurveyType>(this, false);
    }

    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    [CollectionType(typeof(SurveyType))]
    public EntityList<SurveyType> SurveyTypes
    {
      get
      {
        return _surveyTypes;
      }
    }

    internal override void Serialize(BowTieXmlWriter writer)
    {
      writer.BeginElement("SurveyTypes");

      base.Serialize(writer);

      writer.WriteEntityList(SurveyTypes, "Entries");

      writer.EndElement();
    }

    internal override void Deserialize(XmlCaseReader reader)
    {
      reader.BeginElement("SurveyTypes");

      base.Deserialize(reader);

      // Reads the list back under the same Entries name that Serialize wrote.
      reader.ReadEntityList((IBowTieList)SurveyTypes, "Entries");

      reader.EndElement();
    }

    public override bool IsReadOnly
    {
      get
      {
        // With no owning case file the container counts as writable; otherwise it is read-only
        // exactly when the lookup table container is.
        if (OwningBowTieCaseFile == null)
          return false;

        return OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
      }
    }
  }
}
