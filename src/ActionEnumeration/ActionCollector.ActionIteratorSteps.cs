/*
 * Walks the back links of a source entity and yields every action reachable from them, one per
 * MoveNext call, as a resumable state machine. For each linked parent that is a licensed
 * GraphableEntity of an incident type and not hidden by the filter, it yields the parent's own
 * actions. If the parent is an IncidentControl, it then yields, when the filter shows causations,
 * the actions of each BFA causation and then each BSCAT causation. After that, when the filter
 * shows Tripod failures, it yields the actions of linked active failures, recursive preconditions
 * and recursive latent failures. The state field records where to resume after a yield, and its
 * negative values mark which nested enumerator is currently open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Action = Tordaza.BowTieXP.Data.Action;

namespace ActionEnumeration
{
    internal sealed partial class ActionCollector : BowTieGraphBase, ICollapsibleDiagramView
    {
        private sealed partial class ActionIterator : IEnumerable<Action>, IEnumerable, IEnumerator<Action>, IDisposable, IEnumerator
        {
            /// <summary>
            /// Labels for the inner loop of MoveNext; a Step is never kept between calls and is
            /// rebuilt from state on each resume.
            /// </summary>
            private enum Step
            {
                NextLink,
                NextAction,
                NextBfaCausation,
                NextBfaAction,
                NextBscatCausation,
                NextBscatAction,
                TripodStart,
                NextActiveFailure,
                NextActiveFailureAction,
                NextPrecondition,
                NextPreconditionAction,
                NextLatentFailure,
                NextLatentFailureAction,
                EndOfIncident,
                EndOfLink
            }

            /// <summary>
            /// Turns state into a Step and then runs the inner loop until an action is yielded or
            /// the back links run out. For example, take an incident with two own actions and one
            /// BFA causation holding one action. The first two calls return from NextAction with
            /// state 1. The third call exhausts the own actions, opens the causations and returns
            /// from NextBfaAction with state 2.
            /// </summary>
            bool IEnumerator.MoveNext()
            {
                // Set just before every normal return so that the finally block can tell a normal
                // exit from an escaping exception.
                bool completed = false;
                try
                {
                    Step step;
                    // State 0 is a fresh start and states 1 to 6 resume just after a yield at one
                    // of the six action levels; any other value, including the negative "running"
                    // markers, ends enumeration with false.
                    switch (state)
                    {
                        case 0:
                            state = -1;
                            // The back link array is read once per enumeration, so the loop runs
                            // over this snapshot by index.
                            backLinks = entity.BackLinks;
                            backLinkIndex = 0;
                            step = Step.NextLink;
                            break;
                        case 1:
                            // Each resume case first restores the negative marker of its level, so
                            // the state is negative while the body runs, and it clears the field
                            // that held the action just yielded.
                            state = -3;
                            action = null;
                            step = Step.NextAction;
                            break;
                        case 2:
                            state = -5;
                            bfaAction = null;
                            step = Step.NextBfaAction;
                            break;
                        case 3:
                            state = -7;
                            bscatAction = null;
                            step = Step.NextBscatAction;
                            break;
                        case 4:
                            state = -9;
                            activeFailureAction = null;
                            step = Step.NextActiveFailureAction;
                            break;
                        case 5:
                            state = -11;
                            preconditionAction = null;
                            step = Step.NextPreconditionAction;
                            break;
                        case 6:
                            state = -13;
                            latentFailureAction = null;
                            step = Step.NextLatentFailureAction;
                            break;
                        default:
                            completed = true;
                            return false;
                    }

                    // Each pass of this loop handles one Step; a case either returns or picks the
                    // next Step and breaks out of the switch only, never out of the loop.
                    while (true)
                    {
                        switch (step)
                        {
                            case Step.NextLink:
                                // Running past the last back link is the only way enumeration
                                // finishes without an exception; an empty array ends it on the
                                // first call.
                                if (backLinkIndex >= backLinks.Length)
                                {
                                    backLinks = null;
                                    completed = true;
                                    return false;
                                }
                                currentBackLink = backLinks[backLinkIndex];
                                parentEntity = currentBackLink.Parent as GraphableEntity;
                                // A parent is skipped without looking at its actions if it is not
                                // a GraphableEntity, is not a licensed type, has a runtime type
                                // missing from AllIncidentXPTypes, or is hidden by the filter.
                                if (parentEntity == null
                                    || !parentEntity.IsLicensedType
                                    || Array.IndexOf<Type>(BowTieCaseFile.AllIncidentXPTypes, parentEntity.GetType()) < 0
                                    || filter.IsHidden(parentEntity))
                                {
                                    step = Step.EndOfLink;
                                    break;
                                }
                                // The parent's own actions come first, before any causation or
                                // Tripod failure of the same parent.
                                actionEnumerator = parentEntity.Actions.GetEnumerator();
                                state = -3;
                                step = Step.NextAction;
                                break;

                            case Step.NextAction:
                                // A yield stores the action in current and sets state 1, so the
                                // next call re-enters at NextAction with the same enumerator.
                                if (actionEnumerator.MoveNext())
                                {
                                    action = actionEnumerator.Current;
                                    current = action;
                                    state = 1;
                                    completed = true;
                                    return true;
                                }
                                // The own-action enumerator is released before deciding whether
                                // the parent is an incident; non-incident parents go straight to
                                // the next link.
                                DisposeActionEnumerator();
                                actionEnumerator = null;
                                // Only IncidentControl parents have causations and Tripod failures
                                // to walk.
                                if (!(parentEntity is IncidentControl))
                                {
                                    step = Step.EndOfLink;
                                    break;
                                }
                                incident = parentEntity as IncidentControl;
                                // Causations (BFA and BSCAT alike) are walked only while the
                                // filter shows causations.
                                if (filter.ShowCausations)
                                {
                                    bfaCausationEnumerator = incident.BfaCausations.GetEnumerator();
                                    state = -4;
                                    step = Step.NextBfaCausation;
                                }
                                else
                                {
                                    step = Step.TripodStart;
                                }
                                break;

                            case Step.NextBfaCausation:
                                // Each causation opens its own action enumerator, so state moves
                                // to -5 to mark that inner level as open.
                                if (bfaCausationEnumerator.MoveNext())
                                {
                                    bfaCausation = bfaCausationEnumerator.Current;
                                    bfaActionEnumerator = bfaCausation.Actions.GetEnumerator();
                                    state = -5;
                                    step = Step.NextBfaAction;
                                    break;
                                }
                                // When the BFA causations run out, the BSCAT causations follow
                                // directly, so both kinds are governed by the single
                                // ShowCausations check above.
                                DisposeBfaCausations();
                                bfaCausationEnumerator = null;
                                bscatCausationEnumerator = incident.BscatCausations.GetEnumerator();
                                state = -6;
                                step = Step.NextBscatCausation;
                                break;

                            case Step.NextBfaAction:
                                if (bfaActionEnumerator.MoveNext())
                                {
                                    bfaAction = bfaActionEnumerator.Current;
                                    current = bfaAction;
                                    state = 2;
                                    completed = true;
                                    return true;
                                }
                                // Once a causation's actions are done, its enumerator and the
                                // causation are dropped, and the loop moves on to the next
                                // causation of the same incident.
                                DisposeBfaActions();
                                bfaActionEnumerator = null;
                                bfaCausation = null;
                                step = Step.NextBfaCausation;
                                break;

                            case Step.NextBscatCausation:
                                if (bscatCausationEnumerator.MoveNext())
                                {
                                    bscatCausation = bscatCausationEnumerator.Current;
                                    bscatActionEnumerator = bscatCausation.Actions.GetEnumerator();
                                    state = -7;
                                    step = Step.NextBscatAction;
                                    break;
                                }
                                DisposeBscatCausations();
                                bscatCausationEnumerator = null;
                                // The Tripod pass is reached both after the causations and when
                                // causations are filtered out.
                                step = Step.TripodStart;
                                break;

                            case Step.NextBscatAction:
                                if (bscatActionEnumerator.MoveNext())
                                {
                                    bscatAction = bscatActionEnumerator.Current;
                                    current = bscatAction;
                                    state = 3;
                                    completed = true;
                                    return true;
                                }
                                DisposeBscatActions();
                                bscatActionEnumerator = null;
                                bscatCausation = null;
                                step = Step.NextBscatCausation;
                                break;

                            case Step.TripodStart:
                                // Linked failures are skipped when the filter hides the Tripod
                                // failures.
                                if (!filter.ShowTripodFailures)
                                {
                                    step = Step.EndOfIncident;
                                    break;
                                }
                                // Active failures, preconditions and latent failures are iterated
                                // with List enumerators, which are structs; their fields cannot be
                                // null and are cleared by assigning default instead.
                                activeFailureEnumerator = incident.GetLinkedActiveFailures().GetEnumerator();
                                state = -8;
                                step = Step.NextActiveFailure;
                                break;

                            case Step.NextActiveFailure:
                                if (activeFailureEnumerator.MoveNext())
                                {
                                    activeFailure = activeFailureEnumerator.Current;
                                    activeFailureActionEnumerator = activeFailure.Actions.GetEnumerator();
                                    state = -9;
                                    step = Step.NextActiveFailureAction;
                                    break;
                                }
                                DisposeActiveFailures();
                                activeFailureEnumerator = default(List<ActiveFailure>.Enumerator);
                                // Preconditions and latent failures use the recursive linked
                                // lookups, while active failures use the direct linked lookup.
                                preconditionEnumerator = incident.GetRecursiveLinkedPreconditions().GetEnumerator();
                                state = -10;
                                step = Step.NextPrecondition;
                                break;

                            case Step.NextActiveFailureAction:
                                // Active failure actions are yielded with state 4; the same
                                // pattern uses states 5 and 6 for precondition and latent failure
                                // actions.
                                if (activeFailureActionEnumerator.MoveNext())
                                {
                                    activeFailureAction = activeFailureActionEnumerator.Current;
                                    current = activeFailureAction;
                                    state = 4;
                                    completed = true;
                                    return true;
                                }
                                DisposeActiveFailureActions();
                                activeFailureActionEnumerator = null;
                                activeFailure = null;
                                step = Step.NextActiveFailure;
                                break;

                            case Step.NextPrecondition:
                                if (preconditionEnumerator.MoveNext())
                                {
                                    precondition = preconditionEnumerator.Current;
                                    preconditionActionEnumerator = precondition.Actions.GetEnumerator();
                                    state = -11;
                                    step = Step.NextPreconditionAction;
                                    break;
                                }
                                DisposePreconditions();
                                preconditionEnumerator = default(List<Precondition>.Enumerator);
                                latentFailureEnumerator = incident.GetRecursiveLinkedLatentFailures().GetEnumerator();
                                state = -12;
                                step = Step.NextLatentFailure;
                                break;

                            case Step.NextPreconditionAction:
                                if (preconditionActionEnumerator.MoveNext())
                                {
                                    preconditionAction = preconditionActionEnumerator.Current;
                                    current = preconditionAction;
                                    state = 5;
                                    completed = true;
                                    return true;
                                }
                                DisposePreconditionActions();
                                preconditionActionEnumerator = null;
                                precondition = null;
                                step = Step.NextPrecondition;
                                break;

                            case Step.NextLatentFailure:
                                if (latentFailureEnumerator.MoveNext())
                                {
                                    latentFailure = latentFailureEnumerator.Current;
                                    latentFailureActionEnumerator = latentFailure.Actions.GetEnumerator();
                                    state = -13;
                                    step = Step.NextLatentFailureAction;
                                    break;
                                }
                                DisposeLatentFailures();
                                latentFailureEnumerator = default(List<LatentFailure>.Enumerator);
                                // After the latent failures, the incident is finished whether or
                                // not the Tripod pass ran.
                                step = Step.EndOfIncident;
                                break;

                            case Step.NextLatentFailureAction:
                                if (latentFailureActionEnumerator.MoveNext())
                                {
                                    latentFailureAction = latentFailureActionEnumerator.Current;
                                    current = latentFailureAction;
                                    state = 6;
                                    completed = true;
                                    return true;
                                }
                                DisposeLatentFailureActions();
                                latentFailureActionEnumerator = null;
                                latentFailure = null;
                                step = Step.NextLatentFailure;
                                break;

                            // Clears the incident reference so that a non-incident parent on a
                            // later link cannot see a stale one.
                            case Step.EndOfIncident:
                                incident = null;
                                step = Step.EndOfLink;
                                break;

                            // Every path for a link, whether skipped, non-incident or incident,
                            // passes through here, so backLinkIndex advances exactly once per
                            // link.
                            case Step.EndOfLink:
                                parentEntity = null;
                                currentBackLink = null;
                                backLinkIndex++;
                                step = Step.NextLink;
                                break;
                        }
                    }
                }
                finally
                {
                    // If an exception leaves the body, completed is still false and the iterator
                    // is disposed before the exception propagates.
                    if (!completed)
                    {
                        ((IDisposable)this).Dispose();
                    }
                }
            }

            /// <summary>
            /// Each helper disposes one level's enumerator if one is open and sets state to the
            /// marker of the enclosing level. The own-action, causation and failure-list levels
            /// fall back to -1, and each action level falls back to its parent list's marker, for
            /// example BFA actions to -4.
            /// </summary>
            private void DisposeActionEnumerator()
            {
                state = -1;
                if (actionEnumerator != null)
                {
                    actionEnumerator.Dispose();
                }
            }

            private void DisposeBfaCausations()
            {
                state = -1;
                if (bfaCausationEnumerator != null)
                {
                    bfaCausationEnumerator.Dispose();
                }
            }

            /// <summary>
            /// -4 is the marker of the BFA causation level, which stays open while further
            /// causations remain.
            /// </summary>
            private void DisposeBfaActions()
            {
                state = -4;
                if (bfaActionEnumerator != null)
                {
                    bfaActionEnumerator.Dispose();
                }
            }

            private void DisposeBscatCausations()
            {
                state = -1;
                if (bscatCausationEnumerator != null)
                {
                    bscatCausationEnumerator.Dispose();
                }
            }

            private void DisposeBscatActions()
            {
                // -6 is the marker of the BSCAT causation level that encloses these actions.
                state = -6;
                if (bscatActionEnumerator != null)
                {
                    bscatActionEnumerator.Dispose();
                }
            }

            /// <summary>
            /// The field is a struct enumerator, so no null check is needed before disposing it.
            /// </summary>
            private void DisposeActiveFailures()
            {
                state = -1;
                activeFailureEnumerator.Dispose();
            }

            private void DisposeActiveFailureActions()
            {
                // -8 is the marker of the active failure level that encloses these actions.
                state = -8;
                if (activeFailureActionEnumerator != null)
                {
                    activeFailureActionEnumerator.Dispose();
                }
            }

            private void DisposePreconditions()
            {
                state = -1;
                preconditionEnumerator.Dispose();
            }

            private void DisposePreconditionActions()
            {
                // -10 is the marker of the precondition level that encloses these actions.
                state = -10;
                if (preconditionActionEnumerator != null)
                {
                    preconditionActionEnumerator.Dispose();
                }
            }

            private void DisposeLatentFailures()
            {
                state = -1;
                latentFailureEnumerator.Dispose();
            }

            private void DisposeLatentFailureActions()
            {
                // -12 is the marker of the latent failure level that encloses these actions.
                state = -12;
                if (latentFailureActionEnumerator != null)
                {
                    latentFailureActionEnumerator.Dispose();
                }
            }

            /// <summary>
            /// Returns the last yielded action; before the first MoveNext and after the end, it
            /// holds whatever value was last stored.
            /// </summary>
            Action IEnumerator<Action>.Current {
                [global::System.Diagnostics.DebuggerHidden]
                get => current;
            }

            [global::System.Diagnostics.DebuggerHidden]
            void IEnumerator.Reset()
            {
                // Restarting is not supported; to enumerate again, a new enumerator has to be
                // obtained from GetEnumerator.
                throw new NotSupportedException();
            }

            object IEnumerator.Current {
                [global::System.Diagnostics.DebuggerHidden]
                get => current;
            }

            [global::System.Diagnostics.DebuggerHidden]
            IEnumerator<Action> IEnumerable<Action>.GetEnumerator()
            {
                ActionIterator iterator;
                // Only an object still in state -2, asked for on the thread recorded in
                // initialThreadId, hands itself out as the enumerator. Every other request gets a
                // fresh ActionIterator, so separate loops never share a position.
                if (state == -2 && initialThreadId == Environment.CurrentManagedThreadId)
                {
                    state = 0;
                    iterator = this;
                }
                else
                {
                    iterator = new ActionIterator(0);
                }
                // The working fields entity and filter are copied from SourceEntity and Filter on
                // each request, so every enumerator starts from the same inputs.
                iterator.entity = SourceEntity;
                iterator.filter = Filter;
                return iterator;
            }

            [global::System.Diagnostics.DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator()
            {
                // The non-generic form delegates to the generic one, so it follows the same reuse
                // rule.
                return ((IEnumerable<Action>)this).GetEnumerator();
            }
        }
    }
}
