/*
 * Lazily enumerates the incident controls that back-link to a bow-tie control, and the actions
 * attached to those incidents' BSCAT and BFA causations. Each nested class is both the enumerable
 * and its own enumerator, driven by an integer state field: -2 means created or disposed, 0 means
 * ready to start, -1 means running or finished, positive values mean paused after a yield, and
 * values of -3 and below mean inside a nested loop. GetEnumerator must be called before MoveNext,
 * because it copies the public source field into the private one that MoveNext reads.
 * ActionEnumerable gets its incidents through GetParentIncidents, and Reset is never supported.
 */
namespace ActionEnumeration
{
	using System.Diagnostics;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Tordaza.BowTieXP.Data.Incidents;
	using Tordaza.BowTieXP.Data.Incidents.Bscat;
	using Tordaza.BowTieXP.Data.Incidents.Bfa;
	using Tordaza.BowTieXP.Data.Incidents.Tripod;
	using Tordaza.BowTieXP.Data;
	using Action = Tordaza.BowTieXP.Data.Action;

	internal sealed partial class ActionCollector : BowTieGraphBase, ICollapsibleDiagramView
	{
		/// <summary>
		/// The incident controls that link to the given control, in back-link order.
		/// </summary>
		private static IEnumerable<IncidentControl> GetParentIncidents(BowTieControl source)
		{
			// State -2 makes the first GetEnumerator call on this thread reuse this object rather
			// than allocate a second one.
			ParentIncidentEnumerable enumerable = new ParentIncidentEnumerable(-2);
			// Only GetEnumerator reads this public field, copying it into the private field of
			// whichever instance it returns, so a source set after that call is ignored.
			enumerable.BowTieSource = source;
			return enumerable;
		}

		private sealed partial class ParentIncidentEnumerable : IEnumerable<IncidentControl>, IEnumerable, IEnumerator<IncidentControl>, IDisposable, IEnumerator
		{
			/// <summary>
			/// -2 means not yet enumerated or disposed, 0 means ready, 1 means paused after
			/// yielding backLinks[linkIndex], and -1 means running or finished.
			/// </summary>
			private int state;
			private IncidentControl current;
			/// <summary>
			/// Lets GetEnumerator decide whether this object may be handed out as its own
			/// enumerator.
			/// </summary>
			private int initialThreadId;
			private BowTieControl bowTieSource;

			public BowTieControl BowTieSource;

			/// <summary>
			/// The source's BackLinks array is read once, on the first MoveNext, and the same array
			/// reference is walked from then on.
			/// </summary>
			private BackLink[] backLinks;
			private BackLink currentLink;
			private IncidentControl parentIncident;
			private int linkIndex;

			[DebuggerHidden]
			public ParentIncidentEnumerable(int state)
			{
				this.state = state;
				initialThreadId = Environment.CurrentManagedThreadId;
			}

			[DebuggerHidden]
			void IDisposable.Dispose()
			{
				// Resetting to -2 lets a later GetEnumerator on the creating thread reuse this
				// object from the start.
				backLinks = null;
				currentLink = null;
				parentIncident = null;
				state = -2;
			}
			
			bool IEnumerator.MoveNext()
			{
				switch (state)
				{
				case 0:
					state = -1;
					// An empty array makes the loop below fall straight through, so the first call
					// returns false.
					backLinks = bowTieSource.BackLinks;
					linkIndex = 0;
					break;
				case 1:
					// Resuming after a yield first steps past the link that was just returned.
					state = -1;
					parentIncident = null;
					currentLink = null;
					linkIndex++;
					break;
				default:
					// States -1 and -2 end enumeration, so calls after the end keep returning
					// false.
					return false;
				}

				while (linkIndex < backLinks.Length)
				{
					currentLink = backLinks[linkIndex];
					// Links whose parent is not an IncidentControl are skipped; for parents
					// [incident A, other entity, incident B] the calls yield A, then B, then
					// return false.
					parentIncident = currentLink.Parent as IncidentControl;
					if (parentIncident != null)
					{
						current = parentIncident;
						state = 1;
						return true;
					}
					parentIncident = null;
					currentLink = null;
					linkIndex++;
				}

				// State is left at -1 here, so later calls hit the default case.
				backLinks = null;
				return false;
			}
			
			IncidentControl IEnumerator<IncidentControl>.Current
			{
				[DebuggerHidden]
				get
				{
					return current;
				}
			}
			
			[DebuggerHidden]
			void IEnumerator.Reset()
			{
				// Rewinding is unsupported; call GetEnumerator again for a fresh pass.
				throw new NotSupportedException();
			}
			
			object IEnumerator.Current
			{
				[DebuggerHidden]
				get
				{
					return current;
				}
			}
			
			[DebuggerHidden]
			IEnumerator<IncidentControl> IEnumerable<IncidentControl>.GetEnumerator()
			{
				ParentIncidentEnumerable enumerable;
				// Any later call, or a call from another thread, gets a fresh instance, so two
				// loops over one enumerable do not share a cursor.
				if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
				{
					state = 0;
					enumerable = this;
				}
				else
				{
					enumerable = new ParentIncidentEnumerable(0);
				}
				enumerable.bowTieSource = BowTieSource;
				return enumerable;
			}

			[DebuggerHidden]
			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable<IncidentControl>)this).GetEnumerator();
			}
		}

		private sealed class ActionEnumerable : IEnumerable<Action>, IEnumerable, IEnumerator<Action>, IDisposable, IEnumerator
		{
			/// <summary>
			/// -3 to -7 mark the nested loops (incidents, BSCAT causations, BSCAT actions, BFA
			/// causations, BFA actions), 1 and 2 mark a pause after a BSCAT or a BFA action, and -1
			/// and -2 behave as in ParentIncidentEnumerable.
			/// </summary>
			private int state;
			private Action current;
			private int initialThreadId;
			private BowTieControl bowTieSource;
			
			public BowTieControl BowTieSource;

			private IEnumerator<IncidentControl> incidentEnumerator;
			private IncidentControl incident;
			private IEnumerator<BscatCausation> bscatEnumerator;
			private BscatCausation bscatCausation;
			private IEnumerator<Action> actionEnumerator;
			private Action action;
			private IEnumerator<BfaCausation> bfaEnumerator;
			private BfaCausation bfaCausation;
			private IEnumerator<Action> bfaActionEnumerator;
			private Action bfaAction;

			[DebuggerHidden]
			public ActionEnumerable(int state)
			{
				this.state = state;
				initialThreadId = Environment.CurrentManagedThreadId;
			}

			[DebuggerHidden]
			void IDisposable.Dispose()
			{
				int num = state;
				// Only states with open inner enumerators need disposing; for -3 no case matches
				// and only the incident enumerator is disposed, in the finally block.
				if ((num >= -7 && num <= -3) || num == 1 || num == 2)
				{
					try
					{
						switch (num)
						{
						case -4:
						case -5:
						case 1:
							try
							{
								// The try/finally blocks dispose inner enumerators before outer
								// ones, and an exception from an inner Dispose still lets the
								// outer ones run.
								if (num == -5 || num == 1)
								{
									DisposeBscatActionEnumerator();
								}
							}
							finally
							{
								DisposeBscatEnumerator();
							}
							break;
						case -6:
						case -7:
						case 2:
							try
							{
								if (num == -7 || num == 2)
								{
									DisposeBfaActionEnumerator();
								}
							}
							finally
							{
								DisposeBfaEnumerator();
							}
							break;
						}
					}
					finally
					{
						DisposeIncidentEnumerator();
					}
				}
				
				// Fields are cleared in every state, and state returns to -2 so GetEnumerator can
				// reuse the object.
				incidentEnumerator = null;
				incident = null;
				bscatEnumerator = null;
				bscatCausation = null;
				actionEnumerator = null;
				action = null;
				bfaEnumerator = null;
				bfaCausation = null;
				bfaActionEnumerator = null;
				bfaAction = null;
				state = -2;
			}

			bool IEnumerator.MoveNext()
			{
				// Set just before each return; if anything throws, the finally block disposes
				// every enumerator still open.
				bool exitedNormally = false;
				try
				{
					switch (state)
					{
					case 0:
						state = -1;
						// Between this call and the next line the state stays -1, so a throw while
						// creating the incident enumerator leaves nothing to dispose.
						incidentEnumerator = GetParentIncidents(bowTieSource).GetEnumerator();
						state = -3;
						break;
					case 1:
						// Resumes inside the BSCAT action loop of the same causation.
						state = -5;
						action = null;
						break;
					case 2:
						state = -7;
						bfaAction = null;
						break;
					default:
						exitedNormally = true;
						return false;
					}

					while (true)
					{
						switch (state)
						{
						// Order per incident is every BSCAT causation's actions, then every BFA
						// causation's actions; for one BSCAT causation with a1 and a2 and one BFA
						// causation with b1, the calls yield a1, a2, b1. Repeated actions are
						// yielded again.
						case -3:
							if (!incidentEnumerator.MoveNext())
							{
								DisposeIncidentEnumerator();
								incidentEnumerator = null;
								exitedNormally = true;
								return false;
							}
							incident = incidentEnumerator.Current;
							bscatEnumerator = incident.BscatCausations.GetEnumerator();
							state = -4;
							break;
						case -4:
							if (bscatEnumerator.MoveNext())
							{
								bscatCausation = bscatEnumerator.Current;
								actionEnumerator = bscatCausation.Actions.GetEnumerator();
								state = -5;
							}
							else
							{
								// DisposeBscatEnumerator sets -3, but this branch then overrides
								// it with -6 so that the same incident moves on to its BFA
								// causations.
								DisposeBscatEnumerator();
								bscatEnumerator = null;
								bfaEnumerator = incident.BfaCausations.GetEnumerator();
								state = -6;
							}
							break;
						case -5:
							if (actionEnumerator.MoveNext())
							{
								action = actionEnumerator.Current;
								current = action;
								state = 1;
								exitedNormally = true;
								return true;
							}
							// The helper sets the state to -4, so the loop goes back to the next
							// BSCAT causation.
							DisposeBscatActionEnumerator();
							actionEnumerator = null;
							bscatCausation = null;
							break;
						case -6:
							if (bfaEnumerator.MoveNext())
							{
								bfaCausation = bfaEnumerator.Current;
								bfaActionEnumerator = bfaCausation.Actions.GetEnumerator();
								state = -7;
							}
							else
							{
								// The helper sets the state to -3, so the loop moves on to the
								// next incident.
								DisposeBfaEnumerator();
								bfaEnumerator = null;
								incident = null;
							}
							break;
						case -7:
							if (bfaActionEnumerator.MoveNext())
							{
								bfaAction = bfaActionEnumerator.Current;
								current = bfaAction;
								state = 2;
								exitedNormally = true;
								return true;
							}
							DisposeBfaActionEnumerator();
							bfaActionEnumerator = null;
							bfaCausation = null;
							break;
						}
					}
				}
				finally
				{
					// Exceptions still propagate, but first the enumerators open at the failing
					// state are disposed.
					if (!exitedNormally)
					{
						((IDisposable)this).Dispose();
					}
				}
			}

			private void DisposeIncidentEnumerator()
			{
				// Each helper sets the state of the enclosing loop before disposing, so a throw
				// inside Dispose leaves a state that a later Dispose can handle from the outer
				// level.
				state = -1;
				if (incidentEnumerator != null)
				{
					incidentEnumerator.Dispose();
				}
			}

			private void DisposeBscatEnumerator()
			{
				state = -3;
				if (bscatEnumerator != null)
				{
					bscatEnumerator.Dispose();
				}
			}

			private void DisposeBscatActionEnumerator()
			{
				state = -4;
				if (actionEnumerator != null)
				{
					actionEnumerator.Dispose();
				}
			}

			private void DisposeBfaEnumerator()
			{
				state = -3;
				if (bfaEnumerator != null)
				{
					bfaEnumerator.Dispose();
				}
			}

			private void DisposeBfaActionEnumerator()
			{
				state = -6;
				if (bfaActionEnumerator != null)
				{
					bfaActionEnumerator.Dispose();
				}
			}

			Action IEnumerator<Action>.Current
			{
				[DebuggerHidden]
				get
				{
					return current;
				}
			}

			[DebuggerHidden]
			void IEnumerator.Reset()
			{
				throw new NotSupportedException();
			}

			object IEnumerator.Current
			{
				[DebuggerHidden]
				get
				{
					return current;
				}
			}

			[DebuggerHidden]
			IEnumerator<Action> IEnumerable<Action>.GetEnumerator()
			{
				ActionEnumerable enumerable;
				// Same reuse rule as in ParentIncidentEnumerable.
				if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
				{
					state = 0;
					enumerable = this;
				}
				else
				{
					enumerable = new ActionEnumerable(0);
				}
				enumerable.bowTieSource = BowTieSource;
				return enumerable;
			}

			[DebuggerHidden]
			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable<Tordaza.BowTieXP.Data.Action>)this).GetEnumerator();
			}
		}

		private sealed partial class ActionIterator : IEnumerable<Action>, IEnumerable, IEnumerator<Action>, IDisposable, IEnumerator
		{
			/// <summary>
			/// Dispose treats -3 with 1 as the state for actionEnumerator, and five more groups
			/// (BFA, BSCAT, active failures, preconditions, latent failures) each as a causation
			/// level, an action level and a paused state, in the form -4, -5, 2 through -12, -13,
			/// 6.
			/// </summary>
			private int state;
			private Action current;
			private int initialThreadId;
			private GraphableEntity entity;
			
			/// <summary>
			/// Public inputs; the private fields entity and filter are the copies that a running
			/// pass reads.
			/// </summary>
			public GraphableEntity SourceEntity;
			
			private TraversalState filter;
			
			public TraversalState Filter;

			/// <summary>
			/// backLinks is an array walked by index, so Dispose has no enumerator to close for it.
			/// </summary>
			private BackLink[] backLinks;
			private int backLinkIndex;
			private BackLink currentBackLink;
			private GraphableEntity parentEntity;
			private IEnumerator<Action> actionEnumerator;
			private Action action;
			private IncidentControl incident;
			private IEnumerator<BfaCausation> bfaCausationEnumerator;
			private BfaCausation bfaCausation;
			private IEnumerator<Action> bfaActionEnumerator;
			private Action bfaAction;
			private IEnumerator<BscatCausation> bscatCausationEnumerator;
			private BscatCausation bscatCausation;
			private IEnumerator<Action> bscatActionEnumerator;
			private Action bscatAction;
			/// <summary>
			/// These List enumerators are structs, so Dispose resets them with default rather than
			/// null.
			/// </summary>
			private List<ActiveFailure>.Enumerator activeFailureEnumerator;
			private ActiveFailure activeFailure;
			private IEnumerator<Action> activeFailureActionEnumerator;
			private Action activeFailureAction;
			private List<Precondition>.Enumerator preconditionEnumerator;
			private Precondition precondition;
			private IEnumerator<Action> preconditionActionEnumerator;
			private Action preconditionAction;
			private List<LatentFailure>.Enumerator latentFailureEnumerator;
			private LatentFailure latentFailure;
			private IEnumerator<Action> latentFailureActionEnumerator;
			private Action latentFailureAction;

			[DebuggerHidden]
			public ActionIterator(int state)
			{
				this.state = state;
				initialThreadId = Environment.CurrentManagedThreadId;
			}

			[DebuggerHidden]
			void IDisposable.Dispose()
			{
				int num = state;
				// Only the group matching the current state is disposed, action level first and
				// causation level in a finally block; states 0, -1 and -2 match no case.
				switch (num)
				{
				case -3:
				case 1:
					DisposeActionEnumerator();
					break;
				case -4:
				case -5:
				case 2:
					try
					{
						if (num == -5 || num == 2)
						{
							DisposeBfaActions();
						}
					}
					finally
					{
						DisposeBfaCausations();
					}
					break;
				case -6:
				case -7:
				case 3:
					try
					{
						if (num == -7 || num == 3)
						{
							DisposeBscatActions();
						}
					}
					finally
					{
						DisposeBscatCausations();
					}
					break;
				case -8:
				case -9:
				case 4:
					try
					{
						if (num == -9 || num == 4)
						{
							DisposeActiveFailureActions();
						}
					}
					finally
					{
						DisposeActiveFailures();
					}
					break;
				case -10:
				case -11:
				case 5:
					try
					{
						if (num == -11 || num == 5)
						{
							DisposePreconditionActions();
						}
					}
					finally
					{
						DisposePreconditions();
					}
					break;
				case -12:
				case -13:
				case 6:
					try
					{
						if (num == -13 || num == 6)
						{
							DisposeLatentFailureActions();
						}
					}
					finally
					{
						DisposeLatentFailures();
					}
					break;
				}
				// Clearing the fields releases the references to graph objects; state returns to
				// -2 in every case.
				backLinks = null;
				currentBackLink = null;
				parentEntity = null;
				actionEnumerator = null;
				action = null;
				incident = null;
				bfaCausationEnumerator = null;
				bfaCausation = null;
				bfaActionEnumerator = null;
				bfaAction = null;
				bscatCausationEnumerator = null;
				bscatCausation = null;
				bscatActionEnumerator = null;
				bscatAction = null;
				activeFailureEnumerator = default(List<ActiveFailure>.Enumerator);
				activeFailure = null;
				activeFailureActionEnumerator = null;
				activeFailureAction = null;
				preconditionEnumerator = default(List<Precondition>.Enumerator);
				precondition = null;
				preconditionActionEnumerator = null;
				preconditionAction = null;
				latentFailureEnumerator = default(List<LatentFailure>.Enumerator);
				latentFailure = null;
				latentFailureActionEnumerator = null;
				latentFailureAction = null;
				state = -2;
			}
		}
	}
}
