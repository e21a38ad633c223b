/*
 * Hosts one terminal's user interface: a data view, a command box and an advert panel next to it.
 * The constructor wires the event handlers, sets a TerminalViewModel as DataContext, shows the
 * first advert and starts a two-minute timer that rotates adverts through a posted call back onto
 * the UI. Width changes flow through ResizeAdvert, which splits the grid columns between content
 * and advert. That split depends on the view model's IsAdvertsShown flag. The view model is handed
 * this view once loading finishes, and may call ResizeAdvert and ScrollToEnd.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using GalleNia;
using System.Windows.Documents;

namespace GalleNia
{
    /// <summary>
    /// TerminalView Interaktionslogik
    /// </summary>
    public partial class TerminalView : UserControl
    {
        #region --- Constructors ---
        // ---------------------------------------------------------------
        public TerminalView() : this( 1 ) {
        }
        // ---------------------------------------------------------------
        public TerminalView( byte termNr )
        {
            // In design mode the constructor returns right after this call, so no handlers, view
            // model or timer exist there.
            InitializeComponent();

            // don't execute anything else in designer (mode)
            if( DesignerProperties.GetIsInDesignMode( this ) )
                return;

            this.Loaded += new RoutedEventHandler     (OnLoaded);
            this.SizeChanged += new SizeChangedEventHandler(OnSizeChanged);

            // customize data view
            FdvData.PreviewMouseRightButtonDown += new MouseButtonEventHandler(OnMouseDown);

            // send command via ENTER key
            CoxCommand.KeyUp += new KeyEventHandler(OnCmdKeyUp);
            // history of user commands
            CoxCommand.PreviewKeyUp += new KeyEventHandler(OnCmdPreviewKeyUp);

            // initialize view model
            this.DataContext = new TerminalViewModel( termNr );

            // don't copy rich text into clipboard
            DataObject.AddCopyingHandler( FdvData, new DataObjectCopyingEventHandler(OnCopy) );

            m_AdvertTimer = new System.Timers.Timer();
            m_AdvertTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnAdvertTimer);
            m_AdvertTimer.Interval = 120000; // 120 sec

            // ShowNextAdvert increments before use, so the first advert shown equals termNr:
            // terminal 1 starts at advert 1, terminal 2 at advert 2.
            m_AdvertNr = termNr - 1;
             
            ShowNextAdvert();

            m_AdvertTimer.Start();
        }
        #endregion

        #region --- Member variables ---
        /// <summary>
        /// Width of the advert column from the last layout, compared against each new result to
        /// skip redundant column updates.
        /// </summary>
        int m_AdvertWidth   = 0;
        /// <summary>
        /// Last width given to ResizeAdvert, kept so the parameterless overload can reapply the
        /// layout.
        /// </summary>
        int m_ContentWidth  = 0;

        System.Timers.Timer m_AdvertTimer;
        int m_AdvertNr;

        /// <summary>
        /// Found by ScrollToEnd on first use and then cached.
        /// </summary>
        ScrollViewer m_ScrollViewer = null;
        #endregion

        #region --- Properties ---
        public TerminalViewModel Model {
            // Null if DataContext is later set to something other than a TerminalViewModel.
            get { return this.DataContext as TerminalViewModel; }
        }
        #endregion

        #region --- Methods ---
        // ---------------------------------------------------------------
        internal void ResizeAdvert()
        {
            ResizeAdvert( m_ContentWidth );
        }
        // ---------------------------------------------------------------
        void ShowNextAdvert()
        {            
            // Cycles 1, 2, 3, 4, 1, … for every starting value from 0 to 3.
            if( ++m_AdvertNr > 4 )
                m_AdvertNr = 1;

            const string language = "en";
            const string lang_code  = language + "_";
            // For example, advert 3 gives "/EVVOZO-Terminal;component/Adverts/advert_en_03.jpg".
            string uriStr = String.Format( "/EVVOZO-Terminal;component/Adverts/advert_{0}0{1}.jpg", lang_code, m_AdvertNr );

            ImgAdvert.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( uriStr, UriKind.Relative ) );
        }
        // ---------------------------------------------------------------
        // Hide / Show advertising
        void ResizeAdvert( int contentWidth )
        {            
            // Advert share of the width shrinks as the view widens. At 1000 it is 0.5 - 500/10000
            // = 0.45, so the advert gets 450 and content 550. At 3000 it would be 0.25, which is
            // raised to the 0.3 floor and gives 900. Below 500 it is a flat half.
            if( Model.IsAdvertsShown ) { // show advertising
                BdrAdvert.Visibility         = Visibility.Visible;
                BdrAdvert.BorderThickness    = new System.Windows.Thickness( 0, 1, 1, 0 );
                BdrContent.BorderThickness   = new System.Windows.Thickness( 0, 1, 0, 0 );

                double adPercent = 0;
                if( contentWidth > 0 && contentWidth < 500 )
                    adPercent = 0.5;
                else {                    
                    adPercent = (0.5 - ( (contentWidth - 500)/10000.0 ));

                    if( adPercent < 0.3 )
                        adPercent = .3;
                }

                // Width 0 falls into the else branch with a share of 0.55, but the product is
                // still 0, so the advert column gets no width.
                int newAdvertWidth = (int)( contentWidth * adPercent );  

                // Column 0 gets a fixed pixel width and column 1 takes the rest as a star. When
                // the computed advert width matches the stored one, the columns are left as they
                // were.
                if( newAdvertWidth != m_AdvertWidth ) {
                    m_AdvertWidth = newAdvertWidth;

                    ColumnDefinitionCollection columns = GridContent.ColumnDefinitions;
                    columns[0].Width = new GridLength( contentWidth - m_AdvertWidth );
                    columns[1].Width = new GridLength( 1, GridUnitType.Star );
                }
            }
            else { // hide advertising
                ColumnDefinitionCollection columns = GridContent.ColumnDefinitions;
                columns[0].Width = new GridLength( 1, GridUnitType.Star );
                columns[1].Width = new GridLength( 0 );

                // Resetting to 0 makes the next shown layout differ from the stored value, so the
                // columns are rewritten.
                m_AdvertWidth               = 0;
                BdrAdvert.Visibility        = Visibility.Collapsed;
                // With the advert gone, the content border draws the right-hand line the advert
                // border drew before.
                BdrContent.BorderThickness  = new System.Windows.Thickness( 0, 1, 1, 0 );
            }

            m_ContentWidth = contentWidth;
        }
        #endregion


        #region --- Handling control events ---
        // ---------------------------------------------------------------
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // layout border lines
            if( MainApp.MainView.IsLeftTerminal( Model.TerminalNr ) ) {
                // Border sides depend on whether this terminal sits on the left, so that adjacent
                // terminals don't draw a double dividing line.
                FdvData.BorderThickness         = new System.Windows.Thickness( 0 );
                BdrAdvert.BorderThickness   = new System.Windows.Thickness( 0, 0, 1, 0 );
            }
            else { 
                FdvData.BorderThickness         = new System.Windows.Thickness( 1, 0, 0, 0 );
                BdrAdvert.BorderThickness   = new System.Windows.Thickness( 0 );
            }
                                
            // Runs after the visual tree exists, so the view model can reach controls such as the
            // scroll viewer.
            Model.OnViewLoaded( this );

            // just fire once
            this.Loaded -= new RoutedEventHandler(OnLoaded);
        }
        // ---------------------------------------------------------------
        void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Height-only changes leave the column split untouched.
            if( e.WidthChanged )
                ResizeAdvert( (int)e.NewSize.Width );
        }
        // ---------------------------------------------------------------
        void OnAdvertTimer(object source, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the image change is
            // passed through Post rather than setting ImgAdvert here. The change is skipped when
            // there is no application instance.
            if( MainApp.Current != null ) {
                MainApp.Current.Post( new Action( () => {
                    ShowNextAdvert();
                }));
            }
        }
        // ---------------------------------------------------------------
        void OnCmdKeyUp(object sender, KeyEventArgs e)
        {
            // The ComboBox itself is passed as the command parameter.
            if( Key.Return == e.Key ) 
                Model.SendDevCmd.Execute( sender );
        }
        // ---------------------------------------------------------------
        void OnCmdPreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Each flag is true when that modifier is held, whatever other modifiers are also
            // down.
            bool hasCtrl  = ( ModifierKeys.Control == ( Keyboard.Modifiers & ModifierKeys.Control ) );
            bool hasShift = ( ModifierKeys.Shift   == ( Keyboard.Modifiers & ModifierKeys.Shift   ) );

            // A null result, from a missing AppModel or an unmapped key combination, leaves the
            // key to normal handling.
            string userCmd = MainApp.AppModel?.GetUserCmd( hasCtrl, hasShift, e.Key );

            if( userCmd != null ) {
                ((ComboBox)sender).Text = userCmd;
                // Marking the preview event handled stops the bubbling KeyUp, so a mapped key only
                // fills in the command and doesn't also send it via OnCmdKeyUp.
                e.Handled = true;
            }
        }
        // ---------------------------------------------------------------
        void OnCopy(object sender, DataObjectCopyingEventArgs e)
        {
            if( e.DataObject.GetDataPresent( DataFormats.Text ) ) {
                // Only the plain-text form of the selection is put on the clipboard.
                Clipboard.SetText( (string)e.DataObject.GetData(DataFormats.Text ) );
            }

            // Cancelling the default copy keeps the formatted content off the clipboard, leaving
            // only the text set above.
            e.CancelCommand();
        }
        // ---------------------------------------------------------------
        void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A right click with nothing selected selects the whole line containing the caret,
            // which is not necessarily the line under the mouse.
            TextSelection selection = FdvData.Selection;

            if( selection.IsEmpty ) {
                // select current line
                TextPointer start = selection.Start.GetLineStartPosition( 0 );
                // On the last line there is no following line start, so this is null and nothing
                // is selected.
                TextPointer end   = selection.Start.GetLineStartPosition( 1 );

                if( start != null && end != null )
                    FdvData.Selection.Select( start, end );
            }
        }
        // ---------------------------------------------------------------
        internal void ScrollToEnd()
        {
            // get ScrollViewer of FDV (only once)
            if( m_ScrollViewer == null ) {
                DependencyObject curChild = FdvData;
            
                // Walks down the first-child chain of the visual tree until a ScrollViewer
                // appears. If the template isn't built yet, the search finds nothing and is
                // retried on the next call.
                while( curChild != null && m_ScrollViewer == null ) {
                    if( VisualTreeHelper.GetChildrenCount( curChild ) > 0 ) {
                        curChild = VisualTreeHelper.GetChild( (Visual)(curChild), 0 );
                        m_ScrollViewer = curChild as ScrollViewer;
                    } else
                        curChild = null;
                }
            }

            if( m_ScrollViewer != null )
                m_ScrollViewer.ScrollToEnd();
        }
        // ---------------------------------------------------------------
        private void OnLogoMouseUp( object sender, MouseEventArgs e )
        {
            // Shell execution opens the URL from the resources in the system's default handler.
            Process.Start(new ProcessStartInfo(Properties.Resources.URL_EVVOZO) { UseShellExecute = true });
        }
        #endregion
    }
}
