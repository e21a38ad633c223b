/*
 * Hosts up to four terminal views and an optional panel of PDF tabs in a three-column grid, and
 * restores and saves that layout through the application settings. Columns 0 and 2 hold the
 * terminal area and the PDF panel, in either order, and column 1 is a 5-unit gap between them.
 * While m_TermSplitter is null, one terminal, m_MainTerminal, sits directly in the grid. Once a
 * second terminal is added, a TerminalSplitter takes its place, and every routing method branches
 * on which of the two exists. m_PdfViewPos decides the column in which the terminal area is placed
 * whenever it is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using GalleNia;
using Microsoft.Win32;
using CoreNET;
using System.IO;
using GalleNia.Properties;

namespace GalleNia
{
   /// <summary>
   /// EVVOZO-Terminal main window (code behind).
   /// </summary>
   public partial class MainView : Window
   {
      /// <summary>
      /// LEFT and RIGHT give the grid side the PDF panel occupies, so terminals use the opposite
      /// outer column; HIDDEN means the PDF column and the gap have zero width.
      /// </summary>
      private enum PdfViewPos { LEFT, RIGHT, HIDDEN };

      // position of window within RestoreBounds
      private Point m_WinPosition;
      // pdf view position
      private PdfViewPos m_PdfViewPos = PdfViewPos.RIGHT;
      // terminal splitter
      private TerminalSplitter m_TermSplitter;
      // main terminal
      private TerminalView m_MainTerminal;
      // flag is set when pdf file is loaded
      private bool m_IsPdfLoaded;

      public MainView()
      {
         InitializeComponent();
         // Returning here keeps the designer away from the static application model.
         if (DesignerProperties.GetIsInDesignMode(this))
            return;
         // If the model is null, no settings are restored and no window event handlers are
         // attached.
         DataContext = Model;
         if (DataContext != null)
         {
            AppSettings sensFlowSettings = MainApp.AppModel?.Settings;
            if (sensFlowSettings != null)
               m_WinPosition = sensFlowSettings.MainWindowPos;
            m_MainTerminal = Terminal1;
            HidePdfView();

            ContentRendered += OnContentRendered;
            Loaded += OnLoaded;
            Closing += OnClosing;
         }
      }

      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      private MainViewModel Model
      {
         // Every access goes through the static MainApp.MainViewModel, so the window holds no
         // model reference of its own.
         get { return MainApp.MainViewModel; }
      }

      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      private void OnLoaded(object sender, RoutedEventArgs e)
      {
         MainAppModel app = MainApp.AppModel;
         // Called before the settings are read here, so the terminal settings it loads are the
         // ones used below.
         app.OnMainViewLoaded();   // refresh title and load terminal settings
         AppSettings settings = app.Settings;
         // 'N' means a single terminal; 'V' or 'H' are the split directions written by
         // SaveTerminalSettings. For example, 'V' with a nonzero type for terminal 3 and zero for
         // 4 adds terminal 2, tiles vertically, then adds only terminal 3.
         char splitter = settings.MainSplitter;
         if ('N' != splitter)
         {
            Model.AddNewTerminal(0);    // add terminal 2
            TileViews('V' == splitter);
            // A terminal type that converts to 0 is treated as no terminal to restore for that
            // slot.
            if (0 != (int)settings.GetTerminalType(3))
               Model.AddNewTerminal(1);   // add terminal 3
            if (0 != (int)settings.GetTerminalType(4))
               Model.AddNewTerminal(2);   // add terminal 4
         }
      }

      //------------------------------------------------------------------------
      // closing the window is terminating the program
      //------------------------------------------------------------------------
      private void OnClosing(object sender, CancelEventArgs e)
      {
         AppSettings settings = MainApp.AppModel?.Settings;
         if (settings != null)
         {
            // Left and Top are stored for the next start, where OnContentRendered applies them.
            settings.MainWindowPos = new Point(Left, Top);
            settings.MainWindowFull = WindowState.Maximized == WindowState;
            settings.ActiveLanguage = Model.Localizer.ActiveLangID;
            // Passing false updates the settings object but does not write the XML file here.
            SaveTerminalSettings(false);
         }
         // Runs even when no settings object exists, so the model is always closed with the
         // window.
         Model.Close();
      }

      //------------------------------------------------------------------------
      // this works on load only; so later position and size changes by the
      // user are not reset.
      //------------------------------------------------------------------------
      private void OnContentRendered(object sender, EventArgs e)
      {
         // Unsubscribing first makes the restore run once, so later moves and resizes by the user
         // are kept.
         ContentRendered -= OnContentRendered;
         Left = m_WinPosition.X;
         Top = m_WinPosition.Y;
         // Left and Top are set before maximizing, so they become the position the window returns
         // to when restored.
         if (MainApp.AppModel.Settings.MainWindowFull)
            this.WindowState = System.Windows.WindowState.Maximized;
      }

      //------------------------------------------------------------------------
      // load a PDF file into the tab of the clicked button
      //------------------------------------------------------------------------
      private void OpenPdfFile(object sender, RoutedEventArgs e)
      {
         int count = PdfTabCtrl.Items.Count;
         // With one tab the sender is ignored. With several, the tab is found through the button's
         // parent StackPanel, which must be the tab's Header.
         // A file loaded into the first tab counts for ShowPdfView, so it does not ask again.
         if (1 == count)
            m_IsPdfLoaded |= LoadPdfFile(PdfTabCtrl.Items.GetItemAt(0) as TabItem);
         else
         {
            // Relies on the header built in AddNewPdfTab: the button sits in a StackPanel whose
            // Parent is the TabItem. The result is discarded, so m_IsPdfLoaded does not change on
            // this path.
            Button button = sender as Button;
            StackPanel panel = button.Parent as StackPanel;
            LoadPdfFile(panel.Parent as TabItem);
         }
      }

      //------------------------------------------------------------------------
      // add a new tab for a PDF file
      //------------------------------------------------------------------------
      private void AddNewPdfTab(object sender, RoutedEventArgs e)
      {
         // Header children are added in a fixed order: title, open, add, close. LoadPdfFile and
         // ClosePdfTab read Children[0] as the title TextBlock, so the title must stay first.
         TabItem tabItem = new TabItem();
         // header panel
         StackPanel panel = new StackPanel();
         panel.Orientation = Orientation.Horizontal;
         // tab title
         TextBlock title = new TextBlock();
         title.Text = "PDF";
         title.Margin = new Thickness(0, 0, 5, 0);
         panel.Children.Add(title);
         // open file button
         Uri resourceUri = new Uri("/EVVOZO-Terminal;component/Images/img_open_doc_12.png", UriKind.Relative);
         Image image = new Image();
         image.Source = new System.Windows.Media.Imaging.BitmapImage(resourceUri);
         Button openBtn = new Button();
         openBtn.Style = Resources["BtnIconNoBorder"] as Style;
         openBtn.Content = image;
         // OpenPdfFile finds this tab again through the button's parent panel.
         openBtn.Click += new RoutedEventHandler(this.OpenPdfFile);
         panel.Children.Add(openBtn);
         // add new tab button
         resourceUri = new Uri("/EVVOZO-Terminal;component/Images/img_add_view_12_black.png", UriKind.Relative);
         image = new Image();
         image.Source = new System.Windows.Media.Imaging.BitmapImage(resourceUri);
         Button addBtn = new Button();
         addBtn.Style = Resources["BtnIconNoBorder"] as Style;
         addBtn.Content = image;
         // Every tab gets its own add button, which calls this method again.
         addBtn.Click += new RoutedEventHandler(this.AddNewPdfTab);
         panel.Children.Add(addBtn);
         // close tab button
         resourceUri = new Uri("/EVVOZO-Terminal;component/Images/img_close_tab_12.png", UriKind.Relative);
         image = new Image();
         image.Source = new System.Windows.Media.Imaging.BitmapImage(resourceUri);
         Button closeBtn = new Button();
         closeBtn.Style = Resources["BtnIconNoBorder"] as Style;
         closeBtn.Content = image;
         closeBtn.Click += new RoutedEventHandler(this.ClosePdfTab);
         panel.Children.Add(closeBtn);
         // web viewer
         tabItem.Content = new WebBrowser();
         tabItem.Header = panel;
         PdfTabCtrl.Items.Add(tabItem);
         // The new tab is selected before the file dialog opens; if the dialog is cancelled, the
         // tab stays with the title "PDF" and an empty browser.
         tabItem.IsSelected = true;
         // load PDF file
         LoadPdfFile(tabItem);
      }

      //------------------------------------------------------------------------
      // the last remaining tab is cleared and the view hidden,
      // all other tabs will be removed
      //------------------------------------------------------------------------
      private void ClosePdfTab(object sender, RoutedEventArgs e)
      {
         int count = PdfTabCtrl.Items.Count;
         if (1 == count)
         {
            // The last tab is reset rather than removed, so ShowPdfView can always load into item
            // 0.
            TabItem tabItem = PdfTabCtrl.Items.GetItemAt(0) as TabItem;
            StackPanel panel = tabItem.Header as StackPanel;
            TextBlock title = panel.Children[0] as TextBlock;
            title.Text = "PDF";
            WebBrowser tab = tabItem.Content as WebBrowser;
            // Navigating to about:blank clears the displayed document.
            tab.Navigate(new Uri("about:blank"));
            // Cleared so that the next ShowPdfView asks for a file again.
            m_IsPdfLoaded = false;
            HidePdfView();
         }
         else
         {
            Button button = sender as Button;
            StackPanel panel = button.Parent as StackPanel;
            // Uses the same header layout as OpenPdfFile to reach the tab from its close button.
            PdfTabCtrl.Items.Remove(panel.Parent);
         }
      }

      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      public void ShowPdfView(bool left)
      {
         // The layout only changes when the panel is hidden or moves to the other side; a repeated
         // call for the same side just checks whether a file still has to be loaded.
         if (PdfViewPos.HIDDEN == m_PdfViewPos
            || ((PdfViewPos.RIGHT == m_PdfViewPos) && left)
            || ((PdfViewPos.LEFT == m_PdfViewPos) && !left))
         {   // change view
            ColumnDefinitionCollection columns = MainGrid.ColumnDefinitions;
            UIElement split;
            // The terminal area is the splitter once one exists, otherwise the single main
            // terminal.
            if (null != m_TermSplitter)
               split = m_TermSplitter;
            else
               split = m_MainTerminal;
            // Example with left = true: terminals move to column 2 and the PDF to column 0, which
            // gets 0.25* against 0.75*, so the PDF panel takes a quarter of the width beside the
            // 5-unit gap.
            Grid.SetColumn(split, left ? 2 : 0);
            Grid.SetColumn(MainPDF, left ? 0 : 2);
            columns[1].Width = new GridLength(5);
            columns[left ? 0 : 2].Width = new GridLength(0.25, GridUnitType.Star);
            columns[left ? 2 : 0].Width = new GridLength(0.75, GridUnitType.Star);
            MainPDF.Visibility = Visibility.Visible;
            m_PdfViewPos = left ? PdfViewPos.LEFT : PdfViewPos.RIGHT;
            Model.HidePdfViewEnabled = true;
         }
         // If the dialog is cancelled, the flag stays false and the next call asks again.
         if (!m_IsPdfLoaded)
            m_IsPdfLoaded = LoadPdfFile(PdfTabCtrl.Items.GetItemAt(0) as TabItem);
      }

      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      public void HidePdfView()
      {
         if (PdfViewPos.HIDDEN != m_PdfViewPos)
         {
            ColumnDefinitionCollection columns = MainGrid.ColumnDefinitions;
            GridLength hide = new GridLength(0);
            columns[1].Width = hide;
            // Only the PDF column and the gap are zeroed; the terminal column keeps its star width
            // and fills the window.
            columns[(PdfViewPos.LEFT == m_PdfViewPos) ? 0 : 2].Width = hide;
            MainPDF.Visibility = Visibility.Hidden;
            m_PdfViewPos = PdfViewPos.HIDDEN;
            Model.HidePdfViewEnabled = false;
         }
      }

      //------------------------------------------------------------------------
      // load a PDF file into the given tab
      //------------------------------------------------------------------------
      private bool LoadPdfFile(TabItem tabItem)
      {
         // file browser
         OpenFileDialog dlg = new OpenFileDialog();
         // The filter string comes from the project resources.
         dlg.Filter = GalleNia.Properties.Resources.FILTER_PDF;
         bool? result = dlg.ShowDialog();
         // ShowDialog returns a nullable bool; only an explicit true counts, and cancelling leaves
         // the tab untouched and returns false.
         if (result.HasValue && result.Value)
         {
            StackPanel panel = tabItem.Header as StackPanel;
            TextBlock title = panel.Children[0] as TextBlock;
            // The tab title becomes the bare file name, for example "manual" for a file named
            // manual.pdf.
            title.Text = Path.GetFileNameWithoutExtension(dlg.FileName);
            WebBrowser tab = tabItem.Content as WebBrowser;
            tab.Navigate(dlg.FileName);
            return true;
         }
         return false;
      }

      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      public int TerminalCount
      {
         get
         {
            // Without a splitter there is exactly one terminal, m_MainTerminal.
            if (null != m_TermSplitter)
               return(m_TermSplitter.TerminalCount);
            return 1;
         }
      }
      
      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      public void SaveTerminalSettings(bool flushXml)
      {
         AppSettings settings = MainApp.AppModel?.Settings;
         if (null != settings)
         {
            // Terminal entries are cleared first, so entries from terminals closed since the last
            // save do not survive.
            settings.ClearTerminals();
            if (null == m_TermSplitter)
            {
               // 'N' is what OnLoaded reads back as a single-terminal layout.
               settings.MainSplitter = 'N';
               m_MainTerminal.Model.SaveTerminalMode(settings);
            }
            else
            {
               settings.MainSplitter = m_TermSplitter.IsVerticalSplitted ? 'V' : 'H';
               m_TermSplitter.SaveTerminalSettings(settings);
            }
            // Only with flushXml set is the file at MainApp.AppSettingsXmlPath written.
            if (flushXml)
               settings.Save(MainApp.AppSettingsXmlPath);
         }
      }

      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      private TerminalView SplitMainView()
      {
         // Returns null when the view is already split, so it adds terminal 2 at most once.
         if (null == m_TermSplitter)
         {   // only if needed
            TraceLog.LogDebug("add terminal 2");
            TerminalView newView = new TerminalView(2);
            // The main terminal must leave the grid before the splitter takes it, because a WPF
            // element can have only one logical parent.
            MainGrid.Children.Remove(m_MainTerminal);
            // The splitter is told whether the PDF panel is currently shown.
            m_TermSplitter = new TerminalSplitter(PdfViewPos.HIDDEN != m_PdfViewPos);
            m_TermSplitter.SetView1(m_MainTerminal);
            m_TermSplitter.SetView2(newView);
            // The splitter takes the terminal column that matches the current PDF side.
            Grid.SetColumn(m_TermSplitter, (PdfViewPos.LEFT == m_PdfViewPos) ? 2 : 0);
            MainGrid.Children.Add(m_TermSplitter);
            return newView;
         }
         return null;
      }

      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      private TerminalView SplitLeftOrTop()
      {
         if (null != m_TermSplitter)
         {
            // The child splitter returned here is null when that side cannot be split, and this
            // method then returns null.
            TerminalSplitter splitter = m_TermSplitter.SplitLeftOrTop();
            if (null != splitter)
            {
               TraceLog.LogDebug("add terminal 3");
               TerminalView newView = new TerminalView(3);
               splitter.SetView2(newView);
               // After its side is split, the first view there no longer offers to add a terminal.
               splitter.TerminalView1.Model.IsAddTerminalVisible = false;
               return newView;
            }
         }
         return null;
      }

      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      private TerminalView SplitRightOrBottom()
      {
         if (null != m_TermSplitter)
         {
            // Mirrors SplitLeftOrTop for the other half and creates terminal number 4.
            TerminalSplitter splitter = m_TermSplitter.SplitRightOrBottom();
            if (null != splitter)
            {
               TraceLog.LogDebug("add terminal 4");
               TerminalView newView = new TerminalView(4);
               splitter.SetView2(newView);
               splitter.TerminalView1.Model.IsAddTerminalVisible = false;
               return newView;
            }
         }
         return null;
      }

      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      public void TileViews(bool vertical)
      {
         // With a single terminal there is nothing to tile.
         if (null != m_TermSplitter)
            m_TermSplitter.TileViews(vertical);
      }

      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      internal TerminalView AddNewTerminal(int parentTerminalNr)
      {
         // With one terminal, any parent number splits the main view. With two or three terminals,
         // parent 1 splits left or top, parent 2 splits right or bottom, and parent 0 tries left
         // or top first, then the other side. Four terminals, or any other parent number, give
         // null.
         int terminals = TerminalCount;
         if ((1 == terminals))
            return SplitMainView();
         if ((4 > terminals))
         {
            if ((1 == parentTerminalNr))
               return SplitLeftOrTop();
            if ((2 == parentTerminalNr))
               return SplitRightOrBottom();
            if ((0 == parentTerminalNr))
            {   // add as 4th terminal
               TerminalView newTerminalView = SplitLeftOrTop();
               if (null != newTerminalView)
                  return newTerminalView;
               return SplitRightOrBottom();
            }
         }
         return null;
      }

      //------------------------------------------------------------------------
      // return true when a terminal is closed
      // return false, when the main terminal is closed in the equivalent ui
      // => the main terminal is not closed but replaced
      //------------------------------------------------------------------------
      internal bool CloseTerminal(TerminalView termView)
      {
         // The result is true only when the split collapses back to one terminal; it is false
         // while views remain split and after the program shutdown is requested.
         if (null != m_TermSplitter)
         {
            // When CloseView returns 1, the splitter is removed and its remaining first view goes
            // back into the grid on its own.
            if (1 == m_TermSplitter.CloseView(termView))
            {
               MainGrid.Children.Remove(m_TermSplitter);
               m_MainTerminal = m_TermSplitter.TerminalView1;
               // The surviving view is reset to terminal number 1.
               m_MainTerminal.Model.Reset(1, true);
               // The column follows the current PDF side, as in SplitMainView.
               Grid.SetColumn(m_MainTerminal, (PdfViewPos.LEFT == m_PdfViewPos) ? 2 : 0);
               MainGrid.Children.Add(m_MainTerminal);
               m_TermSplitter = null;
               return true;
            }
         }
         else
         {   // terminate program on closing main terminal
            // Closing the only terminal closes its model and shuts the whole application down.
            termView.Model.Close();
            MainApp.Current.Shutdown();  
         }
         return false;
      }

      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      internal void CloseAllTerminalModels()
      {
         // Same routing as the other notifications: through the splitter when split, otherwise
         // straight to the main terminal's model.
         if (null != m_TermSplitter)
            m_TermSplitter.CloseAllModels();
         else
            m_MainTerminal.Model.Close();
      }

      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      internal void RefreshLicenceInfo()
      {
         // Licence info is refreshed through the splitter when split, otherwise on the main
         // terminal's model.
         if (null != m_TermSplitter)
            m_TermSplitter.RefreshLicenceInfo();
         else
            m_MainTerminal.Model.OnRefreshLicenceInfo();
      }

      //------------------------------------------------------------------------
      //------------------------------------------------------------------------
      public bool IsLeftTerminal(int termNr)
      {
         // Example: split vertically, terminals 1 and 2 count as left; split horizontally,
         // terminals 1 and 3 do. Without a split, only terminal 1 does.
         if (null == m_TermSplitter)
            return 1 == termNr;
         else if (m_TermSplitter.IsVerticalSplitted)
            return (1 == termNr) || (2 == termNr);
         else
            return (1 == termNr) || (3 == termNr);
      }

      //------------------------------------------------------------------------
      // notify change of language settings
      //------------------------------------------------------------------------
      internal void OnLanguageChanged()
      {
         // Forwards the language change to every terminal model, either through the splitter or
         // directly.
         if (null != m_TermSplitter)
            m_TermSplitter.OnLanguageChanged();
         else
            m_MainTerminal.Model.OnLanguageChanged();
      }

      //------------------------------------------------------------------------
      // Notification that terminal settings have changed
      //------------------------------------------------------------------------
      internal void OnSettingsChanged()
      {
         // Forwards the settings change the same way as the language change.
         if (null != m_TermSplitter)
            m_TermSplitter.OnSettingsChanged();
         else
            m_MainTerminal.Model.OnSettingsChanged();
      }
   }
}
