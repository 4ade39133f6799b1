namespace Tordaza.BowTieXP.Data {
	public interface IHasAttachments {
		[Tordaza.BowTieXP.Notifications.CollectionType(typeof(Attachment))]
		EntityList<Attachment> Attachments { get; }
	}
	/// <summary>
	/// Plot-plan position and scale are floats, tied to one PlotPlan.
	/// </summary>
	public interface IHasPlotPlanLocation {
		float PPL_X { get; set; }
		float PPL_Y { get; set; }
		float PPL_S { get; set; }
		PlotPlan PlotPlan { get; set; }
	}
	/// <summary>
	/// N is exposed alongside the answers and remarks. IsInRange takes a lower and an upper bound
	/// as floats.
	/// </summary>
	public interface IQuestionAnswerProfileData {
		Question Question { get; }
		System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<QuestionAnswer>> Remarks { get; }
		System.Collections.Generic.List<QuestionAnswer> QuestionAnswers { get; }
		bool HasRemarks();
		int N { get; }
		float PnBarGraphPositiveValue { get; }
		float PnBarGraphNegativeValue { get; }
		bool IsInRange(float lMin, float rMax);
	}
}
