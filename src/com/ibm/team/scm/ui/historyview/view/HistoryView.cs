/*
 * A WPF user control keeps a toolbar fixed in grid row 0 and swaps one of four reusable content
 * pages into row 1: initial, in-progress, result list or operations. ShowHistory stores the new
 * input and routes it to the operations page or the list page for loading, or returns to the
 * initial page on null. It then rebuilds or drops the change-set history provider and notifies the
 * toolbar. Selection and item queries go to the list page only while it is active, and title text
 * is published through LabelContentSet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.historyview.view {
	
	public partial class HistoryView : UserControl {

		/// <summary>
		/// Each page is built once in the constructor with this view passed in. Switching pages
		/// only removes a page from the grid and adds another, so page state survives switches.
		/// </summary>
		private readonly HistoryViewToolBarPage toolBarPage;
		private readonly HistoryViewInitialPage initialPage;
		private readonly HistoryViewInProgressPage inProgressPage;
		private readonly HistoryViewListViewPage listViewPage;
		private readonly HistoryViewOperationsPage operationsPage;

		/// <summary>
		/// Null until the constructor's first SetActiveViewPage call. The stored id is the one
		/// passed in, even an unknown id that fell back to the initial page.
		/// </summary>
		private UserControl activeViewPage;
		private String activeViewPageId;

		/// <summary>
		/// Assigned only by ShowHistory and may be null. The title, index lookups and
		/// CanShowChangeSetHistory all read it.
		/// </summary>
		private IHistoryInput currentInput;

	    public ChangeSetHistoryProvider ChangeSetHistoryProvider { get; private set; }

        // Event fired when active page is changed
		public event EventHandler ActivePageChanged;

		public event EventHandler EntriesPopulated;

		public bool AllowPinning { get; private set; }

	    public HistoryView() {
	        InitializeComponent();
            ThemeResourceDictionary.MergedDictionaries.Add(ClientEnvironment.ThemeManager.GetResourceDictionary());
            // Read once here, so a preference change does not reach an existing view.
            AllowPinning = FilesystemClientEnvironment.CurrentScmPreferences.AllowPinningOfHistoryView();
            toolBarPage = new HistoryViewToolBarPage(this);
            initialPage = new HistoryViewInitialPage(this);
            listViewPage = new HistoryViewListViewPage(this);
            inProgressPage = new HistoryViewInProgressPage(this);
            operationsPage = new HistoryViewOperationsPage(this);
            // Bindings sit on the grid, so commands routed up from inside any page reach them.
            AddBindings();
            historyViewGrid.Children.Add(toolBarPage);
            Grid.SetRow(toolBarPage, 0);
	        // The toolbar page already exists here, which ClearRefreshTimeStamp needs. The requery
	        // handler is subscribed only afterwards, so this first switch does not invalidate
	        // commands.
	        SetActiveViewPage("com.ibm.team.scm.ui.historyview.initial");
			ClearRefreshTimeStamp();
			// Command enablement depends on the active page, so every later switch asks WPF to
			// re-evaluate CanExecute.
			ActivePageChanged += (param0, param1) => CommandManager.InvalidateRequerySuggested();
		    new ChangeSetRefreshHandler(this);
	    }

		public IProgressViewer GetProgressViewer() {
			// Each call returns a new adapter, but every adapter wraps the same in-progress page.
			return new HistoryViewInProgressPage.ProgressViewerAdapter(inProgressPage);
		}

		private void AddBindings() {
			historyViewGrid.CommandBindings.Add(new RefreshViewHandler(this).Binding);
			historyViewGrid.CommandBindings.Add(new BackInHistoryHandler(this).Binding);
			// Registered twice, once with true and once with false, as two separate bindings.
			historyViewGrid.CommandBindings.Add(new InCurrentFlowTargetHandler(this, true).Binding);
			historyViewGrid.CommandBindings.Add(new InCurrentFlowTargetHandler(this, false).Binding);
			historyViewGrid.CommandBindings.Add(new InputInComponentHandler(this).Binding);
			historyViewGrid.CommandBindings.Add(new AllInRepositoryHandler(this).Binding);
			historyViewGrid.CommandBindings.Add(new HistoryGraphHandler(this).Binding);
		}

		public HistoryViewToolBarPage GetToolBarPage() {
			return toolBarPage;
		}

		public UserControl GetActiveViewPage() {
			return activeViewPage;
		}

		public string GetActiveViewPageId() {
			return activeViewPageId;
		}

		public bool IsResultListActive() {
		    // Reference comparison: true only while the list page occupies row 1.
		    return Equals(activeViewPage, listViewPage);
		}

		/// <summary>
		/// Unknown ids, including the initial page's own id, land in the default branch. Passing
		/// the current id removes and re-adds the same page and still raises ActivePageChanged.
		/// </summary>
		public void SetActiveViewPage(string pageId) {
		    if (activeViewPage != null) {
		        historyViewGrid.Children.Remove(activeViewPage);
		    }
		    switch (pageId) {
		        case "com.ibm.team.scm.ui.historyview.list":
		            activeViewPage = listViewPage;
		            break;
		        case "com.ibm.team.scm.ui.historyview.inprogress":
		            activeViewPage = inProgressPage;
		            break;
				case "com.ibm.team.scm.ui.historyview.operations":
					activeViewPage = operationsPage;
					break;
                default:
		            activeViewPage = initialPage;
		            break;
		    }
			activeViewPageId = pageId;
		    historyViewGrid.Children.Add(activeViewPage);
		    Grid.SetRow(activeViewPage, 1);
		    activeViewPage.Focusable = true;
		    activeViewPage.Focus();
            if (ActivePageChanged != null) {
                ActivePageChanged(this, new EventArgs());
            }
		}
		
		public IHistoryInput GetCurrentInput() {
			return currentInput;
		}

        public void ShowHistory(IHistoryInput newInput) {
            ShowHistory(newInput, false);
        }

		public void ShowHistory(IHistoryInput newInput, bool showEmbeddedProgress) {
            // Assigned before branching, so a null input also clears the current input.
            currentInput = newInput;
			if (newInput == null) {
				SetActiveViewPage("com.ibm.team.scm.ui.historyview.initial");
				ClearRefreshTimeStamp();
			} else if (newInput is OperationHistoryInput) {
				// Neither load call switches pages here; any switch to the list or operations page
				// happens elsewhere.
				operationsPage.LoadResults(newInput, showEmbeddedProgress);
			} else {
				listViewPage.LoadResults(newInput, showEmbeddedProgress);
			}

			// Tests the input just assigned. The provider is recreated on every call, even for the
			// same input. Otherwise it is dropped and the list page's change-set history is
			// hidden.
			if (CanShowChangeSetHistory()) {
				ChangeSetHistoryProvider = new ChangeSetHistoryProvider(currentInput);
			} else {
				ChangeSetHistoryProvider = null;
				ShowChangeSetHistory(false);
			}

			toolBarPage.ToolbarProperties.NotifyInputChanged();
		}

		public IHistoryInput GetLastInput() {
		    return toolBarPage.GetLastInput();
		}

		public void UpdateToolbarBackList() {
		    // Pushes the current input onto the toolbar's back menu, even when that input is null.
		    toolBarPage.AddToBackMenu(GetCurrentInput());
		}

        private void link_Click(object sender, RoutedEventArgs e) {
            // Marks the click handled so it stops bubbling to parent elements.
            e.Handled = true;
        }

        public event EventHandler<LabelContentArgs> LabelContentSet;

        public void SetLabelContent(String message) {
            // An empty message shows the simple title; anything else is placed into the composed
            // title format with the count of the current input's entries (0 when it has none). A
            // null message throws here.
            if (message.Length == 0) {
                if (LabelContentSet != null) {
                    LabelContentSet(this, new LabelContentArgs(ScmUIHistoryViewResources.HistoryView_viewtitle_simple));
                }
            } else {
                if (LabelContentSet != null) {
                    LabelContentSet(this, new LabelContentArgs(String.Format(ScmUIHistoryViewResources.HistoryView_viewtitle_composed, message,
                        GetEntriesDescription(currentInput != null && currentInput.HistoryEntries != null ? currentInput.HistoryEntries.Count : 0))));
                }
            }

        }


        /// <summary>
        /// Example: count 3 and query "Q" give HistoryView_description filled with "Q" and the
        /// n-entries text for 3. SetLabelContent then adds the current input's own entry count,
        /// which may differ from count.
        /// </summary>
        public void SetLabelContent(int count, String queryName) {
            string foundDescription = GetFoundDescription(count, queryName);
            SetLabelContent(foundDescription);
        }

        private static String GetFoundDescription(int count, String queryName) {
            return String.Format(ScmUIHistoryViewResources.HistoryView_description, queryName, GetEntriesDescription(count));
        }

        /// <summary>
        /// Only 1 uses the singular resource; 0, negative and larger counts all use the n-entries
        /// format with the number.
        /// </summary>
        private static String GetEntriesDescription(int count) {
            String n;
            switch (count) {
                case 1: n = ScmUIHistoryViewResources.HistoryView_description_one_entry;
                    break;
                default: n = String.Format(ScmUIHistoryViewResources.HistoryView_description_n_entries, count);
                    break;
            }
            return n;
        }

		public List<HistoryViewItem> GetAllItems() {
			// Returns null, not an empty list, when the list page is inactive, so callers must
			// handle null. The two selection getters behave the same way.
			return !IsResultListActive() ? null : listViewPage.GetAllItems();
		}
		
		public Wrapper GetSingleSelectedItem() {
			return !IsResultListActive() ? null : listViewPage.GetSingleSelectedItem();
		}
		
		public List<Wrapper> GetSelectedItems() {
			return !IsResultListActive() ? null : listViewPage.GetSelectedItems();
		}

		public void DiscardItems(List<HistoryViewItem> items) {
		    // Quietly does nothing unless the list page is active; SelectSingleRow behaves the
		    // same.
		    if (!IsResultListActive()) {
				return;
			}
			listViewPage.DiscardItems(items);
		}

		public void SelectSingleRow(HistoryViewItem item) {
		    if (!IsResultListActive()) {
                return;
            }
	        listViewPage.SelectSingleRow(item);
		}

		/// <summary>
		/// True for ChangeSetsFromFile inputs, except a ChangeSetsFromExternalFile whose IsFolder
		/// is true. A null input gives false, because "is" fails on null.
		/// </summary>
		public bool CanShowChangeSetHistory() {
			return ((currentInput is ChangeSetsFromFile) && !(currentInput is ChangeSetsFromExternalFile 
                    && (currentInput as ChangeSetsFromExternalFile).IsFolder));
		}
        
	    /// <summary>
	    /// Reports only the list page's state, whichever page is active.
	    /// </summary>
	    public bool IsChangeSetHistoryShown {
            get {
                return listViewPage != null && listViewPage.IsChangeSetHistoryShown;
            }
	    }

		public void ShowChangeSetHistory(bool show) {
			listViewPage.ShowChangeSetHistory(show);
		}

		public void RefreshChangeSetHistory() {
			listViewPage.RefreshChangeSetHistoryView();
		}

		/// <summary>
		/// Linear scan returning the first entry whose ChangeSetWrapper has this id; other wrapper
		/// types are skipped. Example: entries [file, "A", "B"] with id "B" give 2. A missing id or
		/// input, or no entries, gives -1.
		/// </summary>
		public int GetHistoryIndex(String changeSetId) {
			int historyIndex = -1;
            if (currentInput != null && !String.IsNullOrEmpty(changeSetId)) {
				ObservableCollection<HistoryViewItem> entries = currentInput.HistoryEntries;
				if (entries != null) {
                    int size = entries.Count;
                    for (int i = 0; i < size; ++i) {
                        Wrapper wrapper = entries[i].Wrapper;
						if (wrapper is ChangeSetWrapper && changeSetId.Equals(((ChangeSetWrapper) wrapper).ChangeSetId)) {
                            historyIndex = i;
                            break;
                        }
                    }
                }
			}
			return historyIndex;
        }

		/// <summary>
		/// The -1 miss value from GetHistoryIndex yields null here, as does any index past the end.
		/// </summary>
		public HistoryViewItem GetHistoryViewItemAtIndex(int index) {
	        if (index > -1 && currentInput != null) {
	            ObservableCollection<HistoryViewItem> entries = currentInput.HistoryEntries;
	            if (entries != null && index < entries.Count) {
	                return entries[index];
	            }
	        }
	        return null;
	    }

	    /// <summary>
	    /// Public, so pages can signal when they have filled the entries.
	    /// </summary>
	    public void RaiseEntriesPopulated() {
            if (EntriesPopulated != null) {
                EntriesPopulated(this, new EventArgs());
            }
		}

		public void BringSelectionIntoView() {
			if (listViewPage != null) {
				listViewPage.BringFirstSelectionIntoView();
			}
		}

		public void ClearSelection() {
			if (listViewPage != null) {
				listViewPage.ClearAllSelection();
			}
		}

		/// <summary>
		/// Delegates to the toolbar's pin state.
		/// </summary>
		public bool IsPinned {
            get { return toolBarPage.IsPagePinned(); }
		}

		public bool HasSameInput(IHistoryInput input) {
			// Compares against the list page's input rather than currentInput.
			return listViewPage.IsSameInput(input);
		}

		public void UpdateRefreshTimeStamp(DateTime time) {
			// Formatted as a short time; ClearRefreshTimeStamp passes null to blank the message.
			toolBarPage.UpdateLastRefreshMessage(DateUtils.FormatTimeToShortTime(time));
		}
		
		public void ClearRefreshTimeStamp() {
			toolBarPage.UpdateLastRefreshMessage(null);
		}
	}

	/// <summary>
	/// Immutable event data that carries the title text for LabelContentSet.
	/// </summary>
	public class LabelContentArgs : EventArgs {
        private readonly string message;
        public LabelContentArgs(String message) {
            this.message = message;
        }
        public String Message {  get { return message; } }
    }

    /// <summary>
    /// Immutable event data that carries a file name.
    /// </summary>
    public class DocumentArgs : EventArgs {
        private readonly String fileName;
        public DocumentArgs(String fileName) {
            this.fileName = fileName;
        }
        public String FileName { get { return fileName; } }
    }
}
