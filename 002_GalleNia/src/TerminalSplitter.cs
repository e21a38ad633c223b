/*
 * A WPF Grid with two slots, placed side by side or stacked, with a draggable 5-unit GridSplitter
 * between them. Either slot can be turned into a nested splitter of the opposite orientation. Cell
 * 0 holds slot 1, cell 1 holds the GridSplitter and cell 2 holds slot 2. Each slot is either a
 * TerminalView (TerminalView1/2) or a child splitter (SubSplitter1/2), and the view property is
 * set to null when its slot becomes a splitter. CloseView collapses the tree when a terminal
 * closes and renumbers the surviving models through Reset. The broadcast methods forward
 * notifications to the direct views and to the views one nesting level down.
 */
using CoreNET;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GalleNia
{
    class TerminalSplitter : Grid
    {
        #region Definitions
        /// <summary>
        /// True when the slots are stacked in rows (top/bottom), and false when they sit in columns
        /// (left/right).
        /// </summary>
        public bool IsVerticalSplitted { get; private set; }
        /// <summary>
        /// This child splitter occupies slot 1 in place of TerminalView1. It is null while slot 1
        /// holds a plain view.
        /// </summary>
        public TerminalSplitter SubSplitter1 { get; private set; }
        public TerminalSplitter SubSplitter2 { get; private set; }

        /// <summary>
        /// This is the view placed directly in a slot. It becomes null when the slot is handed to a
        /// sub-splitter.
        /// </summary>
        public TerminalView TerminalView1 { get; private set; }
        public TerminalView TerminalView2 { get; private set; }
        #endregion

        #region Property
        /// <summary>
        /// Each slot counts 1, or 2 when it holds a sub-splitter. One sub-splitter gives 3 and two
        /// give 4.
        /// </summary>
        public int TerminalCount
        {
            get
            {
                return 0
                    + (null == SubSplitter1 ? 1 : 2)
                    + (null == SubSplitter2 ? 1 : 2);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The orientation chosen here can be changed later by TileViews, which rebuilds the grid.
        /// </summary>
        public TerminalSplitter(bool vertical)
        {
            TraceLog.LogDebug("Vertical: " + vertical.ToString());

            if (vertical)
            {
                CreateVertical();
            }
            else
            {
                CreateHorizontal();
            }
        }
        #endregion

        #region Internal functions
        /// <summary>
        /// Two equal star rows surround a fixed 5-unit row that holds the splitter, so the views go
        /// in rows 0 and 2. Because both alignments are Stretch, GridSplitter takes its resize
        /// direction from its shape, and the wide, thin row makes it resize the rows.
        /// </summary>
        private void CreateVertical()
        {
            TraceLog.LogDebug("Create vertical splitter");

            IsVerticalSplitted = true;

            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.0, GridUnitType.Star) });

            RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5, GridUnitType.Star) });
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(5.0) });
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5, GridUnitType.Star) });

            GridSplitter splitter = new GridSplitter();
            splitter.HorizontalAlignment = HorizontalAlignment.Stretch;
            Grid.SetRow(splitter, 1);
            Grid.SetColumn(splitter, 0);
            Children.Add(splitter);
        }

        /// <summary>
        /// The column weights are 0.51 and 0.49 star. Example: a grid 1005 wide leaves 1000 after
        /// the 5-unit splitter column, so the columns are 510 and 490. The tall, thin splitter
        /// column makes the GridSplitter resize the columns.
        /// </summary>
        private void CreateHorizontal()
        {
            TraceLog.LogDebug("Create horizontal splitter");

            IsVerticalSplitted = false;

            RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.0, GridUnitType.Star) });

            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.51, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5.0) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.49, GridUnitType.Star) });

            GridSplitter splitter = new GridSplitter();
            splitter.HorizontalAlignment = HorizontalAlignment.Stretch;
            Grid.SetRow(splitter, 0);
            Grid.SetColumn(splitter, 1);
            Children.Add(splitter);
        }

        /// <summary>
        /// These private overloads place any UIElement, whether a view or a nested splitter, into
        /// the target grid without changing the view properties.
        /// </summary>
        private void SetView1(TerminalSplitter splitter, UIElement view)
        {
            Grid.SetRow(view, 0);
            Grid.SetColumn(view, 0);
            splitter.Children.Add(view);
        }

        /// <summary>
        /// Slot 2 is row 2 when the slots are stacked and column 2 when they sit side by side,
        /// which skips the splitter's cell 1.
        /// </summary>
        private void SetView2(TerminalSplitter splitter, UIElement view)
        {
            if (splitter.IsVerticalSplitted)
            {
                Grid.SetRow(view, 2);
                Grid.SetColumn(view, 0);
            }
            else
            {
                Grid.SetRow(view, 0);
                Grid.SetColumn(view, 2);
            }
            splitter.Children.Add(view);
        }

        /// <summary>
        /// If termView is one of the given child splitter's views, this closes its model and
        /// removes the child splitter. The surviving sibling then moves straight into the parent
        /// slot the child occupied, and its model is reset to that slot's number. It returns the
        /// terminals left: 2 if the other slot is a plain view, or 3 if it is still split. It
        /// returns -1 when termView is not in this child splitter, so the caller can look
        /// elsewhere.
        /// </summary>
        private int CloseSplitterView(TerminalView termView, TerminalSplitter splitter)
        {
            TraceLog.LogDebug("Close splitter view: " + termView.Model.TerminalNr.ToString());

            TerminalView view1 = splitter.TerminalView1;
            TerminalView view2 = splitter.TerminalView2;
            // This is worked out before any state changes because the sub-splitter reference is
            // set to null below.
            bool isSplitter1 = (this.SubSplitter1 == splitter);
            if (view1 == termView || view2 == termView)
            {
                termView.Model.Close();
                // The child grid is emptied first so the surviving view has no parent. A WPF
                // element can have only one logical parent, and adding it here while it still
                // belongs to the child grid throws.
                splitter.Children.Clear();
                this.Children.Remove(splitter);
                if (isSplitter1)
                {
                    SubSplitter1 = null;
                    this.SetView1(view1 == termView ? view2 : view1);
                    this.TerminalView1.Model.Reset(1,true);
                    return (null == SubSplitter2) ? 2 : 3;
                }
                else
                {
                    SubSplitter2 = null;
                    this.SetView2(view1 == termView ? view2 : view1);
                    this.TerminalView2.Model.Reset(2, true);
                    return (null == SubSplitter1) ? 2 : 3;
                }
            }
            return -1;
        }

        /// <summary>
        /// This handles a view that sits directly in one slot while the other slot holds a
        /// sub-splitter. The grid is rebuilt with the sub-splitter's orientation, and the
        /// sub-splitter's two views become slots 1 and 2 and are renumbered. It always returns 2.
        /// </summary>
        private int CloseTerminalView(TerminalView termView, TerminalSplitter splitter)
        {
            TraceLog.LogDebug("Close terminal view: " + termView.Model.TerminalNr.ToString());

            TerminalView view1 = splitter.TerminalView1;
            TerminalView view2 = splitter.TerminalView2;
            termView.Model.Close();
            splitter.Children.Clear();
            // Everything, including the old GridSplitter, is cleared so that CreateVertical or
            // CreateHorizontal can build a fresh layout.
            this.Children.Clear();
            this.RowDefinitions.Clear();
            this.ColumnDefinitions.Clear();
            if (splitter.IsVerticalSplitted)
            {
                CreateVertical();
            }
            else
            {
                CreateHorizontal();
            }
            SubSplitter1 = null;
            SubSplitter2 = null;
            // The models are renumbered to match the slots the views are about to take.
            view1.Model.Reset(1,true);
            view2.Model.Reset(2,true);
            SetView1(view1);
            SetView2(view2);
            return 2;
        }
        #endregion

        #region Public functions
        public void SetView1(TerminalView view)
        {
            SetView1(this, view);
            TerminalView1 = view;
        }

        public void SetView2(TerminalView view)
        {
            SetView2(this, view);
            TerminalView2 = view;
        }

        /// <summary>
        /// The search order is views inside SubSplitter1, then views inside SubSplitter2, then the
        /// direct views. It returns the number of terminals left, or -1 if termView is found
        /// nowhere. Example: with slot 1 split (3 terminals), closing a view inside SubSplitter1
        /// returns 2.
        /// </summary>
        public int CloseView(TerminalView termView)
        {
            int rslt = -1;
            if (null != SubSplitter1)
            {
                rslt = CloseSplitterView(termView, SubSplitter1);
            }
            if (-1 == rslt && null != SubSplitter2)
            {
                rslt = CloseSplitterView(termView, SubSplitter2);
            }

            // When slot 1 holds a plain view, closing view 2 leaves one terminal. The grid is
            // emptied, and TerminalView1 stays referenced but is no longer a child of this grid.
            if (-1 == rslt && termView == TerminalView2)
            {
                if (null == SubSplitter1)
                {
                    termView.Model.Close();
                    TerminalView2 = null;
                    this.Children.Clear();
                    rslt = 1;
                }
                else
                {
                    rslt = CloseTerminalView(termView, SubSplitter1);
                }
            }

            // The survivor is moved into TerminalView1, so a lone remaining terminal is always
            // referenced as view 1.
            if (-1 == rslt && termView == TerminalView1)
            {
                if (null == SubSplitter2)
                {
                    termView.Model.Close();
                    TerminalView1 = TerminalView2;
                    TerminalView2 = null;
                    this.Children.Clear();
                    rslt = 1;
                }
                else
                {
                    rslt = CloseTerminalView(termView, SubSplitter2);
                }
            }
            return rslt;
        }

        /// <summary>
        /// Closes every model, including those one level down. It expects each sub-splitter to hold
        /// views in both of its slots.
        /// </summary>
        public void CloseAllModels()
        {
            if (null != SubSplitter1)
            {
                SubSplitter1.TerminalView1.Model.Close();
                SubSplitter1.TerminalView2.Model.Close();
            }
            if (null != SubSplitter2)
            {
                SubSplitter2.TerminalView1.Model.Close();
                SubSplitter2.TerminalView2.Model.Close();
            }
            if (null != TerminalView1)
            {
                TerminalView1.Model.Close();
            }
            if (null != TerminalView2)
            {
                TerminalView2.Model.Close();
            }
        }

        /// <summary>
        /// Re-orients only when neither slot is split and the requested orientation differs from
        /// the current one. The value 0 means switch to vertical, 1 means switch to horizontal, and
        /// -1 means no change. On a change, the grid is rebuilt and both views are placed again in
        /// the new cells.
        /// </summary>
        public void TileViews(bool vertical)
        {
            if (null == SubSplitter1 && null == SubSplitter2)
            {
                int rslt = -1;
                if (vertical && !IsVerticalSplitted)
                {
                    rslt = 0;
                }
                else if (!vertical && IsVerticalSplitted)
                {
                    rslt = 1;
                }
                if (rslt >= 0)
                {
                    this.Children.Clear();
                    this.RowDefinitions.Clear();
                    this.ColumnDefinitions.Clear();
                    if (0 == rslt)
                    {
                        CreateVertical();
                    }
                    else
                    {
                        CreateHorizontal();
                    }
                    SetView1(TerminalView1);
                    SetView2(TerminalView2);
                }
            }
        }

        /// <summary>
        /// Replaces slot 1 with a child splitter of the opposite orientation, whose first slot gets
        /// the former TerminalView1. The child's slot 2 is left for the caller to fill. It returns
        /// null if slot 1 is already split. The view is removed from this grid before it is added
        /// to the child, because an element can have only one parent.
        /// </summary>
        public TerminalSplitter SplitLeftOrTop()
        {
            if (null == SubSplitter1)
            {
                TraceLog.LogDebug("Split: isVertical=" + IsVerticalSplitted.ToString());

                SubSplitter1 = new TerminalSplitter(!IsVerticalSplitted);
                this.Children.Remove(TerminalView1);
                SubSplitter1.SetView1(TerminalView1);
                SetView1(this, SubSplitter1);
                TerminalView1 = null;
                return SubSplitter1;
            }
            return null;
        }

        /// <summary>
        /// Works like SplitLeftOrTop for slot 2. The former TerminalView2 goes into the child's
        /// first slot.
        /// </summary>
        public TerminalSplitter SplitRightOrBottom()
        {
            if (null == SubSplitter2)
            {
                TraceLog.LogDebug("Split: isVertical=" + IsVerticalSplitted.ToString());

                SubSplitter2 = new TerminalSplitter(!IsVerticalSplitted);
                this.Children.Remove(TerminalView2);
                SubSplitter2.SetView1(TerminalView2);
                SetView2(this, SubSplitter2);
                TerminalView2 = null;
                return SubSplitter2;
            }
            return null;
        }

        /// <summary>
        /// Notifies the views inside each sub-splitter and then the direct views. Null direct views
        /// are skipped, but both views of a sub-splitter are expected to exist.
        /// </summary>
        public void RefreshLicenceInfo()
        {
            if (null != SubSplitter1)
            {
                SubSplitter1.TerminalView1.Model.OnRefreshLicenceInfo();
                SubSplitter1.TerminalView2.Model.OnRefreshLicenceInfo();
            }
            if (null != SubSplitter2)
            {
                SubSplitter2.TerminalView1.Model.OnRefreshLicenceInfo();
                SubSplitter2.TerminalView2.Model.OnRefreshLicenceInfo();
            }
            if (null != TerminalView1)
            {
                TerminalView1.Model.OnRefreshLicenceInfo();
            }
            if (null != TerminalView2)
            {
                TerminalView2.Model.OnRefreshLicenceInfo();
            }
        }

        /// <summary>
        /// The language change reaches models in the same order and under the same null handling as
        /// RefreshLicenceInfo.
        /// </summary>
        public void OnLanguageChanged()
        {
            if (null != SubSplitter1)
            {
                SubSplitter1.TerminalView1.Model.OnLanguageChanged();
                SubSplitter1.TerminalView2.Model.OnLanguageChanged();
            }
            if (null != SubSplitter2)
            {
                SubSplitter2.TerminalView1.Model.OnLanguageChanged();
                SubSplitter2.TerminalView2.Model.OnLanguageChanged();
            }
            if (null != TerminalView1)
            {
                TerminalView1.Model.OnLanguageChanged();
            }
            if (null != TerminalView2)
            {
                TerminalView2.Model.OnLanguageChanged();
            }
        }

        /// <summary>
        /// The settings change is forwarded the same way as the other broadcasts.
        /// </summary>
        public void OnSettingsChanged()
        {
            if (null != SubSplitter1)
            {
                SubSplitter1.TerminalView1.Model.OnSettingsChanged();
                SubSplitter1.TerminalView2.Model.OnSettingsChanged();
            }
            if (null != SubSplitter2)
            {
                SubSplitter2.TerminalView1.Model.OnSettingsChanged();
                SubSplitter2.TerminalView2.Model.OnSettingsChanged();
            }
            if (null != TerminalView1)
            {
                TerminalView1.Model.OnSettingsChanged();
            }
            if (null != TerminalView2)
            {
                TerminalView2.Model.OnSettingsChanged();
            }
        }

        /// <summary>
        /// Unlike the broadcasts, this does no null checks: each slot must hold either a view or a
        /// fully filled sub-splitter. Models are saved in slot order, with slot 1 (or both views of
        /// its sub-splitter) before slot 2.
        /// </summary>
        internal void SaveTerminalSettings(AppSettings appSetts)
        {
            if (null == this.SubSplitter1)
            {
                TerminalView1.Model.SaveTerminalMode(appSetts);
            }
            else
            {
                SubSplitter1.TerminalView1.Model.SaveTerminalMode(appSetts);
                SubSplitter1.TerminalView2.Model.SaveTerminalMode(appSetts);
            }

            if (null == this.SubSplitter2)
            {
                TerminalView2.Model.SaveTerminalMode(appSetts);
            }
            else
            {
                SubSplitter2.TerminalView1.Model.SaveTerminalMode(appSetts);
                SubSplitter2.TerminalView2.Model.SaveTerminalMode(appSetts);
            }
        }
        #endregion
    }
}
