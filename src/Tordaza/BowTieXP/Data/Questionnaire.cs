/*
 * Models a survey in a case file: code, name and long description text, two flags, a link to a
 * survey type, a list of linked questions and a list of fill-outs. The constructor wires list and
 * child handlers. They keep linked questions within the parent audit, strip a removed question's
 * answers from every fill-out, and validate a fill-out's answers when it is added outside
 * deserialization. Static helpers walk back links and containment to map between questions,
 * questionnaires, fill-outs, hazards and controls. Serialize and Deserialize handle the fields in
 * the same order, and reading skips fields the file version lacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Notifications;
using Tordaza.BowTieXP.Data;
using System.ComponentModel;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Data
{
  [TypeDescription("Survey", "Surveys", "Srv.")] 
  public class Questionnaire : Entity, IHasCode, IHasDescription, IHasLongDescription
  {

    public Questionnaire(BowTieCaseFile b)
      : base(b)
    {
      // Questions and fill-outs are built with different flags. Questions are stored as references
      // (ReadEntityReferences), and fill-outs are written as a full entity list.
      surveyQuestions = new EntityList<Question>(this, true);
      surveyQuestions.BeforeItemAdded += new EntityList<Question>.ItemAddedEventHandler(surveyQuestions_BeforeItemAdded);
      surveyQuestions.BeforeItemRemoved += new EntityList<Question>.ItemRemovedEventHandler(surveyQuestions_BeforeItemRemoved);
      // Starts at the case file's null-value survey type, so the Type setter can notify and
      // unsubscribe on the old value without a null check.
      surveyType = b.SurveyTypeNullValue;
      fillOuts = new EntityList<FillOut>(this, false);

      this.ChildAdded += new ChildAddedEventHandler(Questionnaire_ChildAdded);
    }

    private void Questionnaire_ChildAdded(object sender, ChildAddedEventArgs args)
    {
      // While the case file is loading, added fill-outs are not validated; only fill-outs added
      // after load have ValidateAnswers run here.
      if (this.OwningBowTieCaseFile.IsDeserializing) return;
      var  fillOut = args.AddedEntity as FillOut;
      if (fillOut != null)
      {
        fillOut.ValidateAnswers();
      }
    }
    void surveyQuestions_BeforeItemAdded(object sender, CollectionModifiedEventArgs args)
    {
      // A questionnaire with no parent yet has no audit to compare against, so any question is
      // accepted.
      if (Parent == null)
        return;

      Question q = (args.Item as Question);
      Audit a = q.GetNearestParent<Audit>();
      // A question with no Audit ancestor is let through only while the command manager is
      // undoing; otherwise a null audit differs from Parent and the add throws below.
      if (a == null && CommandManager.Inst.IsCommandManagerUndoing)
        return;
      // Runs before the add, so throwing keeps the question out of the list. For example, a
      // question under audit A cannot be linked into a questionnaire under audit B.
      if (a != Parent)
        throw new ApplicationException("Cannot link a question from a different audit");
    }

    void surveyQuestions_BeforeItemRemoved(object sender, CollectionModifiedEventArgs args)
    {
      var q = (args.Item as Question);
      foreach (var fillOut in fillOuts)
      {
        // Matching answers are collected first and removed afterwards, so Answers is not changed
        // while it is being enumerated.
        var answersToRemove = new List<QuestionAnswer>();
        foreach (var ans in fillOut.Answers)
        {
          if (ans.Question == q)
            answersToRemove.Add(ans);
        }
        foreach (var qa in answersToRemove)
        {
          fillOut.Answers.Remove(qa);
        }
      }
    }

    /// <summary>
    /// Defaults to empty, which Validate reports as an error until a code is set.
    /// </summary>
    private string code = "";
    [PropertyDescription("Code", PropertyCategory.None)]
    [Searchable(UseAutoComplete = true, UseInTextSearch = true, UseInSpellCheck = false)]
    public string Code
    {
      get { return code; }
      set
      {
        // EnsureWritable runs before the field is assigned, so the value stays unchanged if the
        // check fails; the other setters follow the same pattern.
        EnsureWritable();
        this.code = value;
      }
    }

    private string description = "";
    [PropertyDescription("Name", PropertyCategory.None)]
    [Searchable(UseAutoComplete = true, UseInTextSearch = true, UseInSpellCheck = true)]
    public string Description
    {
      get { return description; }
      set
      {
        EnsureWritable();
        this.description = value;
      }
    }

    private string longDescription = "";
    [PropertyDescription("Description", PropertyCategory.None)]
    [Searchable(UseAutoComplete = true, UseInTextSearch = true, UseInSpellCheck = true)]
    public string LongDescription
    {
      get { return longDescription; }
      set
      {
        EnsureWritable();
        this.longDescription = value;
      }
    }

    private bool useLongQuestionFormat = false;
    [PropertyDescription("Use long question format", PropertyCategory.None)]
    [Searchable()]
    public bool UseLongQuestionFormat
    {
      get { return useLongQuestionFormat; }
      set
      {
        EnsureWritable();
        this.useLongQuestionFormat = value;
      }
    }

    private bool isReviewMandatoryForSurvey = false;
    [PropertyDescription("Review is mandatory", PropertyCategory.None)]
    [Searchable()]
    public bool IsReviewMandatory
    {
      get { return isReviewMandatoryForSurvey; }
      set
      {
        EnsureWritable();
        this.isReviewMandatoryForSurvey = value;
      }
    }
    [PropertyDescription("Type", PropertyCategory.None)]
    [Searchable(UseAutoComplete = false, UseInTextSearch = false, UseInSpellCheck = false)]
    public SurveyType Type
    {
      get { return surveyType; }
      set 
      {
        // Order matters here. The before-change notification goes to the old type, the
        // property-changed subscription moves from the old type to the new one, and the
        // after-change notification goes to the new type. Setting the current value again does
        // nothing past the assert.
        AssertSetAllowed(this.GetType(),value );
        if (value != surveyType)
        {
          ValidateNewPropertyValue(value);
          surveyType.NotifyBeforePropertyChanged(this, "Type");
          UnsubscribePropertiesChangedHandler(surveyType);
          surveyType = value;
          SubscribePropertiesChangedHandler(surveyType);
          surveyType.NotifyAfterPropertyChanged(this, "Type");
        }
      }
    }

    public Audit Audit
    {
      get
      {
        // Returns null when the parent is not an Audit, for example before the questionnaire is
        // attached.
        return Parent as Audit;
      }
    }


    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    [CollectionType(true, typeof(Question))]
    public EntityList<Question> Questions { get { return surveyQuestions; } }

    /// <summary>
    /// Handy method to enumerate all Questions within a questionnaire.
    /// </summary>
    /// <returns></returns>
    public IEnumerable<Question> QuestionsAsEnumerable()
    {
      // Lazily yields over the live list, so items are read only when the caller iterates.
      foreach (Question questionItem in surveyQuestions)
      {
        yield return questionItem;
      }
    }

    [CollectionType(typeof(FillOut))]
    [PropertyDescription("#ItemType@m#", PropertyCategory.None)]
    public EntityList<FillOut> FillOuts { get { return fillOuts; } }

    public override ValidationError[] Validate()
    {
      List<ValidationError> ret = new List<ValidationError>();

      // Only code and name are checked. A value of spaces passes because only null or zero length
      // is rejected.
      if (this.code == null || this.code.Length == 0)
        ret.Add(new ValidationError(this, "Code", LocalizedStrings.Validation_CannotBeEmpty));
      if (this.description == null || this.description.Length == 0)
        ret.Add(new ValidationError(this, "Description", LocalizedStrings.Validation_CannotBeEmpty));

      return ret.ToArray();
    }

    /// <summary>
    /// Validate the Questionnaire and return a dictionary keyed off each question needing a validation error and the value being a 
    /// list of validation errors for the given question key.
    /// </summary>
    /// <returns></returns>
    public Dictionary<Question, List<ValidationError>> ValidateForExportToExcel()
    {
      Dictionary<Question, List<ValidationError>> questionWithValidationErrors = new Dictionary<Question, List<ValidationError>>();
      foreach (Question sq in Questions)
      {
        ValidationError[] validationErrors = sq.Validate();
        if (validationErrors.Length > 0)
        {
          // The ContainsKey check lets a question that is linked more than once append its errors
          // to the existing entry. A question linked twice with two errors ends up with a list of
          // four. Questions with no errors never appear as keys.
          if (!questionWithValidationErrors.ContainsKey(sq))
            questionWithValidationErrors[sq] = new List<ValidationError>();

          List<ValidationError> ves = questionWithValidationErrors[sq];
          foreach (ValidationError ve in validationErrors)
            ves.Add(ve);
        }
      }      
      return questionWithValidationErrors;
    }

    public override string Text
    {
      get
      {
        // Trimming drops the gap when either part is empty; code "" with name "Walk" gives "Walk",
        // and both empty give "".
        return (code + " " + description).Trim();
      }
    }

    public override Entity.ImageIndex TreeViewImageIndex
    {
      get { return Entity.ImageIndex.PlusSignYellow; }
    }


    public override AbstractListViewColumn[] CreateColumnHeaders()
    {
      // The two headers line up with CreateListViewItem, which puts Code first and Description as
      // its single sub-item.
      AbstractListViewColumn[] cols = new AbstractListViewColumn[2];
      cols[0] = new AbstractListViewColumn();
      cols[0].Text = GetPropertyDescription("Code");
      cols[1] = new AbstractListViewColumn();
      cols[1].Text = GetPropertyDescription("Description");
      return cols;
    }

    public override AbstractListViewItem CreateListViewItem()
    {
      AbstractListViewItem item = new AbstractListViewItem(Code);
      item.SubItems.Add(new AbstractListViewSubItem(Description));
      // The tag lets a selected list row be mapped back to this questionnaire.
      item.Tag = this;
      return item;
    }


    public static List<Questionnaire> GetQuestionnairesFromQuestions(List<Question> questions, bool showAggregations = false)
    {
      // Without aggregations, only questionnaires that link the given questions directly are
      // found. With aggregations, questions contained at any depth are added first, and Distinct
      // drops repeats.
      if (!showAggregations)
        return getBaseQuestionnairesFromQuestions(questions);

      List<Question> all = new List<Question>();
      all.AddRange(questions);
      foreach (var q in questions)
        all.AddRange(q.GetAllContainedOfType<Question>());
      var comboList = all.Select(ca => ca).Distinct();      
      return getBaseQuestionnairesFromQuestions(comboList);
    }

    private static List<Questionnaire> getBaseQuestionnairesFromQuestions(IEnumerable<Question> questions)
    {
      List<Questionnaire> ret = new List<Questionnaire>();
      foreach (Question q in questions)
      {        
        // A back link counts only when its parent is a Questionnaire that is in the case file tree
        // and the linking entity is not on the clipboard.
        foreach (var en in q.BackLinks)
        {
          if (en.IsOnClipboard) 
            continue;

          if (!(en.Parent is Questionnaire))
            continue;

          var questionnaire = (Questionnaire)en.Parent;
          if (!questionnaire.IsPartOfCaseFileTree)
            continue;

          // The Contains check keeps first-seen order without duplicates.
          if (!ret.Contains(questionnaire))
            ret.Add(questionnaire);
        }
        
      }
      return ret;
    }

    public static IEnumerable<Questionnaire> GetQuestionnairesFromFillOuts(IEnumerable<FillOut> fillOuts)
    {
      // Fill-outs outside the case file tree are dropped, and Distinct merges fill-outs that share
      // a questionnaire.
      return fillOuts.Where(fo => fo.IsPartOfCaseFileTree).Select(fo => fo.GetNearestParent<Questionnaire>()).Distinct();
    }

    public static IEnumerable<Question> GetQuestionsFromQuestionnaires(IEnumerable<Questionnaire> questionnaires)
    {
      // Distinct is needed because one question can be linked from several questionnaires.
      return questionnaires.SelectMany(qu => qu.Questions).Distinct();
    }

    public static IEnumerable<FillOut> GetFillOutsFromQuestionnaires(IEnumerable<Questionnaire> questionnaires)
    {
      // There is no deduplication, so a questionnaire passed twice yields its fill-outs twice.
      return questionnaires.SelectMany(qu => qu.FillOuts);
    }

    /// <summary>
    /// Results are appended to the caller's lists. Existing entries are kept and never added twice,
    /// and for activity controls only the controls are merged while the activity keys are
    /// discarded.
    /// </summary>
    public static void GetHazardsAndControlsFromQuestionnaires(IEnumerable<Questionnaire> questionnaires, List<Hazard> hazards, List<BowTieControl> controls)
    {
      var allQuestions = GetQuestionsFromQuestionnaires(questionnaires);
      foreach (var q in allQuestions)
      {
        var controlsForCurrQuestion = new List<BowTieControl>();
        var controlsForActivities = new Dictionary<Activity, List<BowTieControl>>();
        var hazardsForQuestion = new List<Hazard>();
        Question.GetQuestionBacklinkCatogorized(q, controlsForCurrQuestion, controlsForActivities, hazardsForQuestion);

        foreach (var h2 in hazardsForQuestion)
        {
          if (!hazards.Contains(h2))
            hazards.Add(h2);
        }
        foreach (var con2 in controlsForCurrQuestion)
          if (!controls.Contains(con2))
            controls.Add(con2);

        foreach (var act2 in controlsForActivities.Keys)
        {
          var list = controlsForActivities[act2];
          foreach (var con in list)
          {
            if (!controls.Contains(con))
              controls.Add(con);
          }
        }
      }
    }

    #region virtual methods

    internal override void Serialize(BowTieXmlWriter writer)
    {
      // Deserialize reads these elements in exactly this order, so any change here must be
      // mirrored there.
      writer.BeginElement("Questionnaire");

      base.Serialize(writer);
      writer.WriteValue("Code", Code);
      writer.WriteValue("Description", Description);
      writer.WriteValue("LongDescription", LongDescription);
      writer.WriteValue("UseLongQuestionFormat", UseLongQuestionFormat);
      writer.WriteValue("IsReviewMandatory", IsReviewMandatory);
      writer.WriteLink("Type", Type);
      // Questions are written as a list that Deserialize reads back as entity references, while
      // fill-outs are written as a full entity list.
      writer.WriteNonEmptyList(Questions, "Questions");
      writer.WriteEntityList(FillOuts, "FillOuts");

      writer.EndElement();
    }

    internal override void Deserialize(XmlCaseReader reader)
    {
      reader.BeginElement("Questionnaire");

      base.Deserialize(reader);
      // Values are assigned through the public setters, so EnsureWritable and the Type setter's
      // checks also run during load.
      Code = reader.ReadStringElement("Code");
      Description = reader.ReadStringElement("Description");
      // Older files lack these elements, so the fields keep their constructor defaults.
      if (reader.fileVersion >= FileVersion.LongDescriptionAdded)
        LongDescription = reader.ReadStringElement("LongDescription");
      if (reader.fileVersion >= FileVersion.SurveyAdded)
      {
        UseLongQuestionFormat = reader.ReadBoolElement("UseLongQuestionFormat");
        IsReviewMandatory = reader.ReadBoolElement("IsReviewMandatory");
      }
      // The type link is read under the LongDescriptionAdded version check, not SurveyAdded. Files
      // below that version keep the null-value type set in the constructor.
      if (reader.fileVersion >= FileVersion.LongDescriptionAdded)
      {
        Type = (SurveyType)reader.ReadLinkedEntity("Type", typeof(SurveyType));
      }
      reader.ReadEntityReferences(Questions, "Questions");
      reader.ReadEntityList(FillOuts, "FillOuts");

      reader.EndElement();
    }

    #endregion

    private SurveyType surveyType;
    private EntityList<Question> surveyQuestions;
    private EntityList<FillOut> fillOuts;
  }
}
