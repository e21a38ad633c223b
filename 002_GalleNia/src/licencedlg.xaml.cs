/*
 * Licence window whose two buttons first call GetUserInput on the LicenceModel in DataContext and,
 * if it returns true, open the "ctxOrder" menu or run OrderOnline.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalleNia
{
    public partial class LicenceDlg : Window
    {
		public LicenceDlg()
		{
			InitializeComponent();
		}

		private void OnOrderClick(object sender, RoutedEventArgs ev)
		{
			LicenceModel lm = DataContext as LicenceModel;
			if (lm != null && lm.GetUserInput(true))
			{
				ContextMenu ctxOrder = FindResource("ctxOrder") as ContextMenu;
				// Anchoring the menu to the clicked button makes it open there.
				ctxOrder.PlacementTarget = sender as Button;
				ctxOrder.IsOpen = true;
			}
		}

		private void OnSignUpClick(object sender, RoutedEventArgs ev)
		{
			LicenceModel lm = DataContext as LicenceModel;
			if (lm != null && lm.GetUserInput(false))
			{
				lm.OrderOnline.Execute(this);
			}
		}
	}
}
