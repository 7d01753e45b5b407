/*
 * Popup listing an encoding-profiles model's meta profiles, with built-in ones in one list and
 * user-defined ones in a second list under a separator. setDataModel must precede
 * OpenMetaProfilesMenu. Choosing an entry sets the model's SelectedMetaProfile and closes the
 * popup. Each entry's toggle opens one shared context menu whose Rename and Delete act on the
 * profile in that toggle's Tag.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;

using CytaRo.Converters;

using EncodingProfiles;

using BelsaTra.SkinParser;
using BelsaTra.Utils;

namespace CytaRo
{
	/// <summary>
	/// Interaction logic for MetaProfilesMenu.xaml
	/// </summary>
	public partial class MetaProfilesMenu : Popup
	{
		public MetaProfilesMenu()
		{
			InitializeComponent();
		}

		private IEncodingProfilesDataModel epDataModel;
		internal void setDataModel(IEncodingProfilesDataModel model)
		{
			epDataModel = model;

		}

		/// <summary>
		/// Toggle button that last opened the context menu, kept so that checking another one can
		/// uncheck it.
		/// </summary>
		ToggleButton tbPreviosButton = null;
		internal void LoadSkin(CSkin skin)
		{
			if (skin != null)
			{
				skin.MakeScrollViewer(scrollViewer, "EncodingProfiles", "EncodingProfiles", "dlg_basic_profiles", null);
			}
		}

		internal void OpenMetaProfilesMenu()
		{
			// With no model or no profiles the popup is not opened.
			if (epDataModel == null)
				return;

			IList<IMetaProfile> metaProfiles = epDataModel.MetaProfilesList;
			if (metaProfiles == null || metaProfiles.Count == 0)
				return;

			// Both converters are resources of this popup and are set up on every open, before the
			// lists bind: the icon converter gets these resources, the width converter the current
			// Width and 17.0.
			GetVideoOrAudioIcon_Meta conv = this.Resources["boolToIconConverter"] as GetVideoOrAudioIcon_Meta;
			conv.Initialize(this.Resources);

			DoubleSubtractIfVisibleConverter widthConverter = this.Resources["getRightWidth"] as DoubleSubtractIfVisibleConverter;
			widthConverter.Initialize(this.Width, 17.0);

			// The separator starts hidden and is shown once a user-defined profile is met; three
			// built-in and no user-defined profiles leave it collapsed.
			bool bSeparatorVisible = false;
			separator.Visibility = Visibility.Collapsed;
			List<IMetaProfile> metaProfiles1 = new List<IMetaProfile>();
			List<IMetaProfile> metaProfiles2 = new List<IMetaProfile>();
			foreach (IMetaProfile mp in metaProfiles)
			{
				if (!mp.IsUserDefined)
				{
					metaProfiles1.Add(mp);
				}
				else
				{
					if (!bSeparatorVisible)
					{
						separator.Visibility = Visibility.Visible;
						bSeparatorVisible = true;
					}
					metaProfiles2.Add(mp);
				}
			}

			lsbMetaProfiles.ItemsSource = metaProfiles1;
			lsbCustomMetaProfiles.ItemsSource = metaProfiles2;

			this.IsOpen = true;
		}

		private void lsbMetaProfiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A null selection still closes the popup but leaves the model's choice unchanged.
			IMetaProfile mp = lsbMetaProfiles.SelectedItem as IMetaProfile;
			if (mp != null)
			{
				epDataModel.SelectedMetaProfile = mp;
			}
			this.IsOpen = false;

		}

		private void lsbCustomMetaProfiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			IMetaProfile mp = lsbCustomMetaProfiles.SelectedItem as IMetaProfile;
			if (mp != null)
			{
				epDataModel.SelectedMetaProfile = mp;
			}
			this.IsOpen = false;
		}

		private void btContextMenu_Checked(object sender, RoutedEventArgs e)
		{
			ToggleButton tb = e.Source as ToggleButton;
			// Only one entry toggle stays checked: a different previously checked button is
			// unchecked, while the same button is left alone.
			if (tbPreviosButton != null && tbPreviosButton != tb)
			{
				tbPreviosButton.IsChecked = false;
			}
			tbPreviosButton = tb;

			// The menu is one shared resource; its PlacementTarget records which button opened it,
			// and Rename and Delete read the profile back from there.
			ContextMenu contexMenu = this.Resources["contextMenu"] as ContextMenu;
			contexMenu.PlacementTarget = tb;
			contexMenu.Placement = PlacementMode.Right;

			contexMenu.IsOpen = true;
			// The Closed handler removes itself when it runs, so handlers don't pile up on the
			// shared menu.
			RoutedEventHandler onClosed = null;
			onClosed = delegate(object sender2, RoutedEventArgs e2)
			{
				contexMenu.Closed -= onClosed;
				tb.IsChecked = false;
			};
			contexMenu.Closed += onClosed;
		}

		private void MenuItem_Click_Rename(object sender, RoutedEventArgs e)
		{
			// The popup closes first, then the profile is found by walking menu item, parent menu,
			// placement button and its Tag.
			this.IsOpen = false;

			MenuItem menuItem = sender as MenuItem;
			ContextMenu contexMenu = menuItem.Parent as ContextMenu;
			ToggleButton tb = contexMenu.PlacementTarget as ToggleButton;
			IMetaProfile mp = tb.Tag as IMetaProfile;

			epDataModel.renameUserDefinedMetaProfile(mp);
		}

		private void MenuItem_Click_Delete(object sender, RoutedEventArgs e)
		{
			this.IsOpen = false;

			MenuItem menuItem = sender as MenuItem;
			ContextMenu contexMenu = menuItem.Parent as ContextMenu;
			ToggleButton tb = contexMenu.PlacementTarget as ToggleButton;
			IMetaProfile mp = tb.Tag as IMetaProfile;

			epDataModel.deleteUserDefinedMetaProfile(mp);
		}
		
		#region WindowEvents

		/// <summary>
		/// Marks right-button presses handled so they stop bubbling past this grid.
		/// </summary>
		private void Grid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
		}

		#endregion //WindowEvents

		private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			ScrollViewer scroll = (ScrollViewer)sender;
			
			// Scrolls by the raw wheel Delta in offset units, so a Delta of 120 moves up 120;
			// handling the event keeps the default scroll from also applying.
			scroll.ScrollToVerticalOffset(scroll.VerticalOffset - e.Delta);
			e.Handled = true;
		}

		protected override void OnClosed(EventArgs e)
		{
			// Styles are cleared while the containers still exist, before ItemsSource is nulled;
			// entries with no generated container come back null and are skipped.
			int totalItems = 0;
			totalItems = lsbMetaProfiles.Items.Count;
			for (int i = 0; i < totalItems; i++)
			{
				ListBoxItem itemContainer = lsbMetaProfiles.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
				if (itemContainer != null)
				{
					itemContainer.Style = null;
				}
			}
			lsbMetaProfiles.ItemsSource = null;

			totalItems = lsbCustomMetaProfiles.Items.Count;
			for (int i = 0; i < totalItems; i++)
			{
				ListBoxItem itemContainer = lsbCustomMetaProfiles.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
				if (itemContainer != null)
				{
					itemContainer.Style = null;
					GUIUtils.RemoveAllStylesFromChildren(itemContainer);
				}
			}
			lsbCustomMetaProfiles.ItemsSource = null;
			
			base.OnClosed(e);
		}
	}
}
