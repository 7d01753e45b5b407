/*
 * Shows a popup with two panes for choosing an encoding profile: a tree (trvListOfCategories) of
 * audio or video groups and a list (lsbListOfProfiles) of the profiles in one category. Callers
 * store a skin, a data model and a shared group-expansion dictionary, then call
 * OpenEncodingProfilesMenu, which builds the tree and opens the popup. Resting on a tree item for
 * 500 ms, or pressing it, runs timer_Tick: delayingTimer.Tag names the tree item and that item's
 * Tag carries its profile list, which fills the right pane. Picking a profile or a menu action
 * closes the popup and calls the data model, and OnClosed empties both panes so the next open
 * rebuilds them.
 */
namespace CytaRo
{
	using EncodingProfiles;
	using BelsaTra.SkinParser;
	using BelsaTra.Utils;
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using System.Windows.Threading;


	/// <summary>
	/// Interaction logic for EncodingProfilesMenu.xaml
	/// </summary>
	public partial class EncodingProfilesMenu : Popup
	{
		/// <summary>
		/// One timer is shared by every tree item. Its Tag holds the control whose profiles should
		/// be shown. Hovering starts it and leaving stops it, so timer_Tick runs only after the
		/// pointer rests 500 ms on one item.
		/// </summary>
		private DispatcherTimer delayingTimer = new DispatcherTimer();
		private IEncodingProfilesDataModel epDataModel;
		/// <summary>
		/// Chooses which list of groups is read from the model. It is also passed as the first
		/// argument of create, edit and delete.
		/// </summary>
		internal bool profilesTypeIsAudio;
		/// <summary>
		/// Chooses which selected name (audio or video) is matched for highlighting, and is passed
		/// to selectProfile. Its negation is passed to createNewCustomProfile and editProfile.
		/// </summary>
		internal bool selectProfileForAudioFiles;
		/// <summary>
		/// The tree item painted with the selected brush, whose profiles fill the right pane.
		/// timer_Tick compares against it so that ticking the same item again does not rebuild the
		/// list.
		/// </summary>
		private Control previousSelectedCategory;
		/// <summary>
		/// The tree item last painted with the mouse-over brush. It is reset on the next enter or
		/// leave unless it has become the selected item.
		/// </summary>
		private Control temporaryHighlightedCategory;
		/// <summary>
		/// The right-pane item last painted on hover or press. RevertProfileColorToNormal resets it
		/// before another item is painted.
		/// </summary>
		private FrameworkElement previousProfile;
		/// <summary>
		/// Both viewers are found once the popup has opened, and are then skinned by
		/// SkinScrollBars.
		/// </summary>
		internal ScrollViewer scrollCategories;
		internal ScrollViewer scrollProfiles;
		private CSkin localSkin;
		/// <summary>
		/// Starts as a detached button so the first Checked handler can hide it without a null
		/// check. Afterwards it holds the toggle whose menu was opened last.
		/// </summary>
		private ToggleButton displayedButton = new ToggleButton();
		/// <summary>
		/// The last toggle that was checked. The Checked handlers uncheck it when another toggle is
		/// checked, so at most one stays checked.
		/// </summary>
		private ToggleButton itemChecked;
		/// <summary>
		/// Maps a group's Description to whether the group is expanded. It is held by reference, so
		/// changes reach the caller's dictionary and survive reopening. Groups with equal
		/// descriptions share one entry.
		/// </summary>
		internal Dictionary<string, bool> stateOfGroups;
		// Brushes used for highlighting the categores & profiles
		private Brush defaultBackgroundBrush;
		/// <summary>
		/// Both brushes stay null until GetBackgroundBrushesOfItems runs after the popup opens.
		/// Handlers read them only when their events fire.
		/// </summary>
		private Brush mouseOverBgBrush;
		private Brush selectedBgBrush;
		// Base path for getting the skin resources
		private string sdfName = "EncodingProfiles";
		private string cmpName = "EncodingProfiles";
		/// <summary>
		/// Resource keys used in two ways: FindResource takes a one-time copy, while
		/// SetResourceReference follows later changes to the resource.
		/// </summary>
		private string strSelectedBgBrush = "TormeraSkinPopupEPSelectedBGColor";
		private string strMouseOverBgBrush = "TormeraSkinPopupEPMouseOverBGColor";

		/// <summary>
		/// Sets up the 500 ms hover delay. Pressing an item calls the same timer_Tick directly with
		/// null EventArgs, which timer_Tick never reads.
		/// </summary>
		public EncodingProfilesMenu()
		{
			InitializeComponent();
			delayingTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
			delayingTimer.Tick += new EventHandler(timer_Tick);
		}


		/// <summary>
		/// Must be called before opening if any group profile or category has an IconName, because
		/// building those items calls localSkin.GetSkinImage.
		/// </summary>
		internal void LoadSkin(CSkin skin)
		{
			localSkin = skin;
		}


		/// <summary>
		/// Sets the data model which the EncodingProfilesMenu uses
		/// </summary>
		/// <param name="model"></param>
		internal void setDataModel(IEncodingProfilesDataModel model)
		{
			// Without a model, OpenEncodingProfilesMenu returns at once and nothing is built.
			this.epDataModel = model;
		}

		internal void SetStateOfGroups(Dictionary<string, bool> stateOfGroups)
		{
			// Stored by reference, not copied, so MakeGroup's additions and the Expanded/Collapsed
			// writes land in the caller's dictionary.
			this.stateOfGroups = stateOfGroups;
		}


		/// <summary>
		/// Opens the popup menu & creates its items
		/// </summary>
		/// <param name="profilesTypeIsAudio"></param>
		/// <param name="selectProfileForAudioFiles"></param>
		/// <param name="skinLoaded"></param>
		internal void OpenEncodingProfilesMenu(bool profilesTypeIsAudio, bool selectProfileForAudioFiles, bool skinLoaded)
		{
			if (epDataModel == null)
				return;

			// Stored in fields that the click handlers read when they fire, so the handlers use
			// the flags of the latest open.
			this.profilesTypeIsAudio = profilesTypeIsAudio;
			this.selectProfileForAudioFiles = selectProfileForAudioFiles;

			IList<IGroup> profileCategories;

			// Picks the audio or video group list. A null or empty list leaves the popup closed,
			// because IsOpen is set only inside the block below.
			if (profilesTypeIsAudio)
				profileCategories = epDataModel.getAudioProfiles();
			else
				profileCategories = epDataModel.getVideoProfiles();

			if (profileCategories != null && profileCategories.Count != 0)
			{
				// The items aren't really "Selected"; removed first, the handler is attached once
				// however often the menu is opened.
				trvListOfCategories.SelectionChanged -= trvListOfCategories_SelectionChanged;
				trvListOfCategories.SelectionChanged += trvListOfCategories_SelectionChanged;

				// Get default background
				GetDefaultBackgroundOfItems(lsbListOfProfiles.ItemContainerStyle);

				// Each group becomes one tree item. Its children are, in order, its categories and
				// then the profiles it holds directly.
				foreach (IGroup pg in profileCategories)
				{
					TreeViewItem itemGroup = new TreeViewItem();
					// Only the group item gets its style from a resource. The children bind their
					// Style to their nearest TreeViewItem ancestor, which is this group item.
					itemGroup.SetResourceReference(TreeViewItem.StyleProperty, "TormeraSkinOneLinePopupEPTreeviewItem");
					MakeGroup(pg, itemGroup);

					// Adding the categories
					foreach (ICategory pc in pg.Categories)
					{
						TreeViewItem itemCategory = new TreeViewItem();
						BindStyleToControl(itemCategory, typeof(TreeViewItem));
						// If the category holds the currently selected profile, this call also
						// fills the right pane and marks the category as selected.
						MakeCategory(pc, itemCategory);
						itemGroup.Items.Add(itemCategory);
					}

					// Adding the profiles in group
					foreach (IProfile pp in pg.Profiles)
					{
						TreeViewItem itemProfile = new TreeViewItem();
						BindStyleToControl(itemProfile, typeof(TreeViewItem));
						// Marks this item as selected when its FriendlyName equals the model's
						// selected name. The last matching item built wins
						// previousSelectedCategory.
						MakeProfileInGroup(pp, itemProfile);
						itemGroup.Items.Add(itemProfile);
					}
					trvListOfCategories.Items.Add(itemGroup);
				}

				#region creating the custom-profile list item, if any
				// A trailing tree item that creates a custom profile with no base name (null). On
				// hover it behaves like a category, but its Tag is null, so ticking it only
				// empties the right pane.
				ListBoxItem lsi = MakeCustomProfileInCategory(null);
				lsi.SetResourceReference(ListBoxItem.StyleProperty, "TormeraSkinOneLinePopupItem");
				lsi.MouseEnter += delegate(object sender, MouseEventArgs e)
				{
					RevertTemporaryCategoryColorToNormal();
					// The selected item keeps its selected brush rather than getting the hover
					// brush.
					if (previousSelectedCategory != lsi)
					{
						lsi.Background = mouseOverBgBrush;
						temporaryHighlightedCategory = lsi;
					}
					// Start timer to simulate delayed mouse button click
					delayingTimer.Start();
					// Setting Tag after Start is enough because the Tick is handled later on the
					// dispatcher.
					delayingTimer.Tag = lsi;
				};

				lsi.PreviewMouseLeftButtonDown += delegate(object sender, MouseButtonEventArgs e)
				{
					// The items aren't really "Selected"
					lsi.IsSelected = false;

					// While this item holds the mouse capture, mouse input, including the button
					// release handled in MakeCustomProfileInCategory, goes to this item.
					lsi.CaptureMouse();
					delayingTimer.Tag = lsi;
					lsi.Tag = null;
					// Ticks immediately instead of waiting 500 ms. With Tag null the right pane is
					// emptied and this item becomes the selected one.
					timer_Tick(delayingTimer, null);
				};

				lsi.MouseLeave += delegate(object sender, MouseEventArgs e)
				{
					// Leaving before 500 ms cancels the pending tick.
					delayingTimer.Stop();
					RevertTemporaryCategoryColorToNormal();
				};

				trvListOfCategories.Items.Add(lsi);
				#endregion

				// Opened before the lookups below, because the ScrollViewer search walks the
				// visual trees of the two lists.
				IsOpen = true;

				// Runs after the items are built. None of the handlers attached above reads the
				// brush fields until an event fires.
				GetBackgroundBrushesOfItems();

				// Skin the scroll bars if the skin wasn't applied yet
				if (!skinLoaded)
				{
					// When the caller passes skinLoaded true, these are not looked up again, and
					// the viewers stored by an earlier open stay in use.
					scrollCategories = GUIUtils.FindVisualChild<ScrollViewer>(trvListOfCategories);
					scrollProfiles = GUIUtils.FindVisualChild<ScrollViewer>(lsbListOfProfiles);
					SkinScrollBars(localSkin);
				}

				// scroll to previously selected profile
				if (previousSelectedCategory != null)
					previousSelectedCategory.BringIntoView();
			}
		}

		/// <summary>
		/// Replaces the stored skin and skins whichever of the two viewers has been found. A null
		/// viewer is skipped, but skin itself must not be null.
		/// </summary>
		internal void SkinScrollBars(CSkin skin)
		{
			localSkin = skin;
			if (scrollCategories != null)
				localSkin.MakeScrollViewer(scrollCategories, sdfName, cmpName, "dlg_advanced_profiles", null);
			if (scrollProfiles != null)
				localSkin.MakeScrollViewer(scrollProfiles, sdfName, cmpName, "dlg_advanced_profiles", null);
		}

		/// <summary>
		/// Together with each item's Selected handler, this keeps the tree from holding a
		/// selection. Highlighting comes only from background brushes.
		/// </summary>
		private void trvListOfCategories_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			trvListOfCategories.UnselectAll();
		}

		/// <summary>
		/// FindResource throws when a key cannot be resolved, so each brush falls back to a fixed
		/// color: DarkGray for hover, Gray for selected.
		/// </summary>
		private void GetBackgroundBrushesOfItems()
		{
			// Get MouseOver  color
			try
			{
				mouseOverBgBrush = (Brush)FindResource(strMouseOverBgBrush);
			}
			catch
			{
				mouseOverBgBrush = Brushes.DarkGray;
			}

			// Get Selected  color
			try
			{
				selectedBgBrush = (Brush)FindResource(strSelectedBgBrush);
			}
			catch
			{
				selectedBgBrush = Brushes.Gray;
			}
		}

		/// <summary>
		/// Searches the item container style and then its BasedOn chain for a Background setter,
		/// and the first one found wins. Example: a style with no Background, based on one that
		/// sets Red, yields Red. Reaching a null style yields Transparent. The recursion runs only
		/// while the field is still null, so a brush kept from an earlier open stops the search.
		/// </summary>
		private void GetDefaultBackgroundOfItems(Style style)
		{
			if (style != null && style.Setters != null)
			{
				foreach (Setter x in style.Setters)
					if (x.Property.Name == "Background")
					{
						defaultBackgroundBrush = (Brush)x.Value;
						break;
					}
				if (defaultBackgroundBrush == null)
					GetDefaultBackgroundOfItems(style.BasedOn);
			}
			else
				defaultBackgroundBrush = Brushes.Transparent;
		}

		/// <summary>
		/// Shows the profiles for the control in delayingTimer.Tag. It stops the timer so each
		/// hover fires once, moves the selected brush from the old item to this one, and rebuilds
		/// the right pane only when the control changed. The pane is filled only when the control's
		/// Tag is a profile list. Example: ticking category A and then B clears A's entries and
		/// lists B's profiles plus a create item. Ticking B again only repaints it.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			DispatcherTimer dt = (DispatcherTimer)sender;
			Control c = dt.Tag as Control;
			dt.Stop();
			// Runs before the new brush is set. When c is already the selected item it is reset
			// and then repainted with the same brush.
			RevertCategoryColorToNormal();
			c.Background = selectedBgBrush;
			// Unbind the resources of the items
			if (c != previousSelectedCategory)
			{
				foreach (Control item in lsbListOfProfiles.Items)
				{
					item.Style = null;
					item.RemoveAllStylesFromChildren();
				}
				lsbListOfProfiles.Items.Clear();
			}
			// Profile items inside groups and the trailing create item have a null Tag, so for
			// them the pane is only emptied.
			if (c.Tag != null && c.Tag is IList<IProfile> && (c != previousSelectedCategory))
			{
				IList<IProfile> lstProfiles = c.Tag as IList<IProfile>;
				// The base name for the create item. It stays empty when the list has no profiles.
				String lastSelectedCategory = string.Empty;
				if ((lstProfiles != null) && lstProfiles.Count > 0)
				{
					foreach (IProfile pp in lstProfiles)
					{
						ListBoxItem profileItem = MakeProfileInCategory(pp);
						// A local copy for each loop pass, captured by the handler so each item
						// selects its own profile.
						IProfile tempProfile = pp;
						profileItem.MouseLeftButtonUp += delegate(object sender2,
							MouseButtonEventArgs e2)
						{
							// Choosing a profile passes it to the model, closes the popup and
							// empties the pane.
							epDataModel.selectProfile(selectProfileForAudioFiles, tempProfile);
							IsOpen = false;
							lsbListOfProfiles.Items.Clear();
						};
						profileItem.Selected += delegate(object sender2,
							RoutedEventArgs e2)
						{
							profileItem.IsSelected = false;
						};
						lsbListOfProfiles.Items.Add(profileItem);
					}
					// Example: for profiles [X, Y], "X" becomes the base name for the new custom
					// profile.
					lastSelectedCategory = lstProfiles[0].Name;
				}
				ListBoxItem lsbiCustomProfile = new ListBoxItem();
				lsbiCustomProfile = MakeCustomProfileInCategory(lastSelectedCategory);
				lsbiCustomProfile.MouseEnter += delegate(object sender2, MouseEventArgs e2)
				{
					RevertProfileColorToNormal();
					lsbiCustomProfile.Background = mouseOverBgBrush;
					previousProfile = lsbiCustomProfile;
				};

				lsbiCustomProfile.MouseLeave += delegate(object sender2, MouseEventArgs e2)
				{
					// Leaving resets to Transparent, not to defaultBackgroundBrush.
					lsbiCustomProfile.Background = Brushes.Transparent;
				};

				lsbiCustomProfile.PreviewMouseLeftButtonDown += delegate(object sender2, MouseButtonEventArgs e2)
				{
					lsbiCustomProfile.Background = selectedBgBrush;
				};

				lsbListOfProfiles.Items.Add(lsbiCustomProfile);

				// A newly filled list scrolls back to its first entry.
				if (lsbListOfProfiles.Items.Count > 0)
					lsbListOfProfiles.ScrollIntoView(lsbListOfProfiles.Items[0]);
			}
			// Recorded even when no list was built, so a later tick on the same control skips the
			// clearing.
			previousSelectedCategory = (Control)dt.Tag;
		}


		/// <summary>
		/// Creates an simplified item representing a profile
		/// </summary>
		/// <param name="profile"></param>
		/// <param name="trvi"></param>
		private void MakeProfileInGroup(IProfile profile, TreeViewItem trvi)
		{
			// The header grid holds the icon, the name and a hidden toggle that opens the profile
			// menu.
			Grid g = MakeBasicProfileInGroup(profile, trvi);

			// The grid's Width follows the item's ActualWidth one-way, passed through
			// DoubleSubtractConverter with parameter 20.
			Binding b = new Binding("ActualWidth");
			b.Source = trvi;
			b.Mode = BindingMode.OneWay;
			b.ConverterParameter = 20d;
			b.Converter = new CytaRo.Converters.DoubleSubtractConverter();
			g.SetBinding(FrameworkElement.WidthProperty, b);
			trvi.Header = g;

			IProfile tempProfile = profile;

			// The item isn't really "Selected"
			trvi.Selected += new RoutedEventHandler(delegate(object sender, RoutedEventArgs e)
			{
				trvi.IsSelected = false;
			});

			#region Item events
			trvi.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(delegate(object sender, MouseButtonEventArgs e)
			{
				// Pressing ticks at once with Tag null: the right pane empties and this item
				// becomes the selected one. The following button-up then selects the profile.
				trvi.IsSelected = false;
				delayingTimer.Tag = trvi;
				trvi.Tag = null;
				timer_Tick(delayingTimer, null);
			});

			trvi.MouseLeftButtonUp += new MouseButtonEventHandler(delegate(object sender, MouseButtonEventArgs e)
			{
				// The profile is sent to the model as the audio or video choice, according to
				// selectProfileForAudioFiles.
				epDataModel.selectProfile(selectProfileForAudioFiles, tempProfile);
				IsOpen = false;
				// Clear the list of profiles, because the profile is an profile directly
				lsbListOfProfiles.Items.Clear();
			});

			// Works like a category hover, but the item's own Tag is left as it is, so its tick
			// shows no list.
			trvi.MouseEnter += delegate(object sender, MouseEventArgs e)
			{
				RevertTemporaryCategoryColorToNormal();
				// Don't change color if this is currently the selected category
				if (previousSelectedCategory != trvi)
				{
					trvi.Background = mouseOverBgBrush;
					temporaryHighlightedCategory = trvi;
				}
				// Start timer to simulate delayed mouse button click
				delayingTimer.Start();
				delayingTimer.Tag = trvi;
			};

			trvi.MouseLeave += delegate(object sender, MouseEventArgs e)
			{
				delayingTimer.Stop();
				RevertTemporaryCategoryColorToNormal();
			};
			#endregion

			// Hightlight the currently selected profile
			if (selectProfileForAudioFiles)
			{
				// A resource reference is used for the selected brush, so a skin change that
				// updates the resource also updates this item.
				if (profile.FriendlyName == epDataModel.SelectedAudioProfile)
				{
					trvi.SetResourceReference(Control.BackgroundProperty, strSelectedBgBrush);
					previousSelectedCategory = trvi;
				}
			}
			else
			{
				if (profile.FriendlyName == epDataModel.SelectedVideoProfile)
				{
					trvi.SetResourceReference(Control.BackgroundProperty, strSelectedBgBrush);
					previousSelectedCategory = trvi;
				}
			}

			// The tooltip shows ProfileSummary and is placed by placePopup.
			trvi.ToolTip = GetTooltipForProfile(profile, trvi);
		}

		private ToolTip GetTooltipForProfile(IProfile profile, FrameworkElement parent)
		{
			// The tooltip wraps its text within 300 units of width. Its horizontal offset is the
			// pointer's X inside parent when the pointer entered, so it appears near where the
			// pointer came in.
			ToolTip tooltip = new ToolTip();
			tooltip.MaxWidth = 300;
			tooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Custom;
			tooltip.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(placePopup);

			parent.MouseEnter += new MouseEventHandler((sender, e) =>
			{
				Point p = Mouse.GetPosition(parent);
				tooltip.HorizontalOffset = p.X;
			});

			TextBlock tb = new TextBlock();
			tb.Text = profile.ProfileSummary;
			tb.TextWrapping = TextWrapping.Wrap;
			tooltip.Content = tb;
			return tooltip;
		}

		/// <summary>
		/// Gives WPF four candidate positions in order of preference, and WPF uses the first one
		/// that fits on screen. Example: a target 20 high and a tooltip 100 by 60 give (0,20)
		/// below, (0,-60) above, (-100,20) and (-100,-60).
		/// </summary>
		public CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
		{
			CustomPopupPlacement bottom = new CustomPopupPlacement(new Point(0, targetSize.Height), PopupPrimaryAxis.None);
			CustomPopupPlacement top = new CustomPopupPlacement(new Point(0, -popupSize.Height), PopupPrimaryAxis.Vertical);

			CustomPopupPlacement right = new CustomPopupPlacement(new Point(-popupSize.Width, targetSize.Height), PopupPrimaryAxis.Horizontal);
			CustomPopupPlacement left = new CustomPopupPlacement(new Point(-popupSize.Width, -popupSize.Height), PopupPrimaryAxis.None);

			CustomPopupPlacement[] ttplaces = new CustomPopupPlacement[] { bottom, top, right, left };
			return ttplaces;
		}

		private Grid MakeBasicProfileInGroup(IProfile profile, TreeViewItem trvi)
		{
			// Three columns: a 16-pixel icon, the name filling the rest, and the toggle sized to
			// its content.
			Grid g = new Grid();
			// First column - for image
			ColumnDefinition firstColumn = new ColumnDefinition();
			firstColumn.Width = new GridLength(16, GridUnitType.Pixel);
			// Second column - for the name
			ColumnDefinition secondColumn = new ColumnDefinition();
			secondColumn.Width = new GridLength(1, GridUnitType.Star);
			// Third column - Toggle button
			ColumnDefinition thirdColumn = new ColumnDefinition();
			thirdColumn.Width = new GridLength(1, GridUnitType.Auto);

			g.ColumnDefinitions.Add(firstColumn);
			g.ColumnDefinitions.Add(secondColumn);
			g.ColumnDefinitions.Add(thirdColumn);

			Image img = new Image();
			img.VerticalAlignment = VerticalAlignment.Center;
			if (!string.IsNullOrEmpty(profile.IconName))
			{
				// The skin image has its white pixels made transparent by ImageUtils before it is
				// shown.
				BitmapImage imgIcon = localSkin.GetSkinImage(sdfName, cmpName, "category_bitmaps", profile.IconName);
				if (imgIcon != null)
				{
					img.BeginInit();
					img.Source = ImageUtils.GetImageWithTransparentBackground(imgIcon, System.Windows.Media.Colors.White);
					img.EndInit();
				}
			}
			Grid.SetColumn(img, 0);
			g.Children.Add(img);

			TextBlock tb = new TextBlock();
			tb.Text = profile.Name;
			// Long names are cut with an ellipsis instead of wrapping, so each row keeps one line.
			tb.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
			tb.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			Grid.SetColumn(tb, 1);
			g.Children.Add(tb);

			ToggleButton toggle = new ToggleButton();
			toggle.SetResourceReference(ToggleButton.StyleProperty, "TormeraSkinPopupMenuSmallToggleButton");
			// Press mode checks the toggle on mouse down, so the menu opens before the button is
			// released.
			toggle.ClickMode = ClickMode.Press;
			// Hidden, unlike Collapsed, keeps the toggle's column width, so the name does not
			// shift when the toggle appears.
			toggle.Visibility = Visibility.Hidden;
			ContextMenu cMenu = MakeProfileMenu(profile);
			toggle.ContextMenu = cMenu;

			trvi.MouseEnter += delegate(object sender, MouseEventArgs e)
			{
				toggle.Visibility = Visibility.Visible;
			};

			trvi.MouseLeave += delegate(object sender, MouseEventArgs e)
			{
				// A checked toggle stays visible while its menu is open.
				if (!toggle.IsChecked.Value)
					toggle.Visibility = Visibility.Hidden;
			};

			toggle.Checked += new RoutedEventHandler(delegate(object sender, RoutedEventArgs e)
			{
				// Make the group item checked
				delayingTimer.Tag = trvi;
				timer_Tick(delayingTimer, null);
				// Only 1 item should remain checked
				if (!toggle.Equals(displayedButton))
				{
					// Hides the toggle shown before, so only the latest row's toggle stays
					// visible.
					displayedButton.Visibility = Visibility.Hidden;
					displayedButton = toggle;
				}

				cMenu.PlacementTarget = toggle;
				cMenu.Placement = PlacementMode.Right;
				cMenu.IsOpen = true;
				// The handler removes itself when it runs, so one check adds one handler.
				RoutedEventHandler onClosed = null;
				onClosed = delegate(object s, RoutedEventArgs se)
				{
					// Removes itself so it runs once for each time the toggle is checked.
					cMenu.Closed -= onClosed;
					// Uncheck the item
					if (itemChecked != null && toggle.Equals(itemChecked))
					{
						itemChecked.IsChecked = false;
						Focus();
					}
					// 1st item of the group if event is before mouse down
					else if (itemChecked == null)
						toggle.IsChecked = false;
					// Hide the toggle button
					if (!trvi.IsMouseOver)
					{
						toggle.Visibility = Visibility.Hidden;
					}
				};
				cMenu.Closed += onClosed;

				// Unchecks the previous toggle, so that a new check leaves only one toggle
				// checked.
				if (itemChecked != null && !toggle.Equals(itemChecked))
					itemChecked.IsChecked = false;
				itemChecked = toggle;
			});

			// A right-click on the toggle opens the same menu below it instead of to the right.
			toggle.PreviewMouseRightButtonDown += delegate(object sender, MouseButtonEventArgs e)
			{
				cMenu.PlacementTarget = toggle;
				cMenu.Placement = PlacementMode.Bottom;
				cMenu.IsOpen = true;
			};
			// The grid's Tag carries the menu for g_PreviewMouseRightButtonDown, which opens it at
			// the pointer.
			g.Tag = cMenu;
			g.PreviewMouseRightButtonDown += g_PreviewMouseRightButtonDown;
			Grid.SetColumn(toggle, 2);
			g.Children.Add(toggle);
			return g;
		}


		/// <summary>
		/// Creates an simplified item representing a profile
		/// </summary>
		/// <param name="profile"></param>
		private ListBoxItem MakeProfileInCategory(IProfile profile)
		{
			// A right-pane row built from MakeBasicProfile. The callers attach the button-up
			// handler that actually selects the profile.
			ListBoxItem lsItem = new ListBoxItem();
			Grid g = MakeBasicProfile(profile, lsItem);

			#region Item events
			lsItem.MouseEnter += new MouseEventHandler(delegate(object sender, MouseEventArgs e)
			{
				// Resets the previously highlighted row before painting this one, so only one row
				// shows the hover brush.
				RevertProfileColorToNormal();
				lsItem.Background = mouseOverBgBrush;
				previousProfile = lsItem;
			});

			lsItem.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(delegate(object sender, MouseButtonEventArgs e)
			{
				// The press brush shows before the caller's button-up handler selects the profile
				// and closes the popup.
				lsItem.Background = selectedBgBrush;
				previousProfile = lsItem;
			});

			lsItem.Selected += delegate(object sender, RoutedEventArgs e)
			{
				// The items aren't really "Selected"
				lsItem.IsSelected = false;
			};
			#endregion

			lsItem.Content = g;

			lsItem.ToolTip = GetTooltipForProfile(profile, lsItem);
			return lsItem;
		}

		/// <summary>
		/// strProfile is the base name for the new profile: null from the tree's trailing item, or
		/// the first profile's Name from the right pane. FindResource throws if either text key is
		/// missing.
		/// </summary>
		private ListBoxItem MakeCustomProfileInCategory(string strProfile)
		{
			#region Creating the ListBoxItem
			TextBlock tb = new TextBlock();
			tb.Text = (string)FindResource("IDS_ADVENCODING_TEXT_CREATE_PROFILE");

			ListBoxItem lsbi = new ListBoxItem();
			lsbi.Selected += delegate(object sender, RoutedEventArgs e)
			{
				// The items aren't really "Selected"
				lsbi.IsSelected = false;
			};

			// Releasing the button closes the popup and then asks the model to create the profile
			// from strProfile.
			lsbi.PreviewMouseLeftButtonUp += delegate(object sender, MouseButtonEventArgs e)
			{
				IsOpen = false;
				epDataModel.createNewCustomProfile(profilesTypeIsAudio,  !selectProfileForAudioFiles, strProfile);
			};

			lsbi.Content = tb;
			#endregion

			ToolTip tooltip = new ToolTip();
			tooltip.Content = (string)FindResource("IDS_ADVENCODING_TOOLTIP_CREATE_PROFILE");
			tooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Custom;
			tooltip.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(placePopup);

			// Like the profile tooltip, the horizontal offset follows where the pointer entered.
			lsbi.MouseEnter += new MouseEventHandler((sender, e) =>
			{
				Point p = Mouse.GetPosition(lsbi);
				tooltip.HorizontalOffset = p.X;
			});

			lsbi.ToolTip = tooltip;

			return lsbi;
		}

		private Grid MakeBasicProfile(IProfile profile, ListBoxItem lsItem)
		{
			// Two columns, text filling the rest and a 25-pixel toggle, and two rows holding a
			// bold Description over ExtendedDescription.
			Grid g = new Grid();
			// First column - for the description
			ColumnDefinition firstColumn = new ColumnDefinition();
			firstColumn.Width = new GridLength(1, GridUnitType.Star);
			// Second column - Toggle button
			ColumnDefinition secondColumn = new ColumnDefinition();
			secondColumn.Width = new GridLength(25, GridUnitType.Pixel);

			g.ColumnDefinitions.Add(firstColumn);
			g.ColumnDefinitions.Add(secondColumn);


			#region creating 2 rows - for 2-line description
			RowDefinition firstRow = new RowDefinition();
			RowDefinition secondRow = new RowDefinition();
			g.RowDefinitions.Add(firstRow);
			g.RowDefinitions.Add(secondRow);

			#region creating the texts for 2 description-rows
			TextBlock txtBlockLine1 = new TextBlock();
			txtBlockLine1.Text = profile.Description;
			txtBlockLine1.FontWeight = FontWeights.Bold;
			txtBlockLine1.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
			Grid.SetColumn(txtBlockLine1, 0);
			Grid.SetRow(txtBlockLine1, 0);

			TextBlock txtBlockLine2 = new TextBlock();
			txtBlockLine2.Text = profile.ExtendedDescription;
			txtBlockLine2.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
			Grid.SetColumn(txtBlockLine2, 0);
			Grid.SetRow(txtBlockLine2, 1);
			#endregion

			#endregion
			// The toggle spans both rows and opens the profile menu, like the one in group rows.
			ToggleButton toggle = new ToggleButton();
			toggle.SetResourceReference(ToggleButton.StyleProperty, "TormeraSkinPopupMenuBigToggleButton");
			toggle.ClickMode = ClickMode.Press;
			toggle.Visibility = Visibility.Hidden;
			ContextMenu cMenu = MakeProfileMenu(profile);
			toggle.ContextMenu = cMenu;

			lsItem.MouseEnter += delegate(object sender, MouseEventArgs e)
			{
				toggle.Visibility = Visibility.Visible;
			};

			// When the toggle is checked, the next MouseLeave (as the pointer moves into the menu)
			// keeps the row's brush and resets the flag. Later leaves then clear the brush again.
			bool removeMouseOverBrush = true;
			lsItem.MouseLeave += delegate(object sender, MouseEventArgs e)
			{
				if (removeMouseOverBrush)
					lsItem.Background = Brushes.Transparent;
				else
					removeMouseOverBrush = true;

				if (!toggle.IsChecked.Value)
					toggle.Visibility = Visibility.Hidden;
			};

			// Unlike the group version, this does not tick, because the row is already in the
			// shown list.
			toggle.Checked += new RoutedEventHandler(delegate(object sender, RoutedEventArgs e)
			{
				removeMouseOverBrush = false;
				cMenu.PlacementTarget = toggle;
				cMenu.Placement = PlacementMode.Right;
				cMenu.IsOpen = true;
				// Only 1 item should remain checked
				if (!toggle.Equals(displayedButton))
				{
					displayedButton.Visibility = Visibility.Hidden;
					displayedButton = toggle;
				}

				// The handler removes itself when it runs, so one check adds one handler.
				RoutedEventHandler onClosed = null;
				// Removes itself after one run, then unchecks this toggle only if it is still the
				// recorded one.
				onClosed = delegate(object s, RoutedEventArgs se)
				{
					cMenu.Closed -= onClosed;
					// Uncheck the item
					if (itemChecked != null && toggle.Equals(itemChecked))
					{
						itemChecked.IsChecked = false;
						Focus();
					}
					// 1st item of the group if event is before mouse down
					else if (itemChecked == null)
						toggle.IsChecked = false;
					// Hide the toggle button
					if (!lsItem.IsMouseOver)
					{
						toggle.Visibility = Visibility.Hidden;
					}
				};
				cMenu.Closed += onClosed;

				// Unchecks the previously checked toggle so only one remains checked.
				if (itemChecked != null && !toggle.Equals(itemChecked))
					itemChecked.IsChecked = false;
				itemChecked = toggle;
			});

			toggle.PreviewMouseRightButtonDown += delegate(object sender, MouseButtonEventArgs e)
			{
				cMenu.PlacementTarget = toggle;
				cMenu.Placement = PlacementMode.Bottom;
				cMenu.IsOpen = true;
			};

			g.Tag = cMenu;
			g.PreviewMouseRightButtonDown += g_PreviewMouseRightButtonDown;

			Grid.SetColumn(toggle, 1);
			Grid.SetRowSpan(toggle, 2);
			g.Children.Add(txtBlockLine1);
			g.Children.Add(txtBlockLine2);
			g.Children.Add(toggle);

			// The grid's width follows the containing ListBoxItem, so the star column can trim the
			// text to the item's width.
			g.SetBinding(FrameworkElement.WidthProperty, GetBindingFromListBoxItem("ActualWidth"));

			return g;
		}

		private BindingBase GetBindingFromListBoxItem(string path)
		{
			// Binds to the nearest ListBoxItem ancestor (level 1).
			return new System.Windows.Data.Binding(path)
			{
				RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor,
					typeof(ListBoxItem), 1)
			};
		}

		/// <summary>
		/// Simulating a right-click so that the context menu would be displayed - 
		/// </summary>
		private void g_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Only grids whose Tag holds a ContextMenu react, namely the grids built by the two
			// profile-row builders.
			if (sender is Grid)
			{
				Grid g = (Grid)sender;
				if (g.Tag != null && g.Tag is ContextMenu)
				{
					ContextMenu cm = (ContextMenu)g.Tag;
					cm.Placement = PlacementMode.Mouse;

					// While the menu is open, the popup's StaysOpen stays true so it does not
					// close. The Closed handler sets it back to false.
					StaysOpen = true;
					cm.IsOpen = true;

					cm.Closed += delegate(object s, RoutedEventArgs e1)
					{
						StaysOpen = false;
					};
				}
			}
		}


		/// <summary>
		/// Creates the Rigth-click menu of a profile
		/// </summary>
		/// <param name="profile"></param>
		/// <returns></returns>
		private ContextMenu MakeProfileMenu(IProfile profile)
		{
			// Create is always offered. Edit and Delete are added only for profiles that are not
			// read-only.
			ContextMenu cMenu = new ContextMenu();
			#region create profile
			MenuItem miCreateProfile = new MenuItem();
			miCreateProfile.Header = (string)FindResource("IDS_ADVENCODING_MENU_CREATE_PROFILE");
			miCreateProfile.Click += delegate(object sender, RoutedEventArgs e)
			{
				// Each action closes the popup before calling the model with the profile's Name.
				IsOpen = false;
				epDataModel.createNewCustomProfile(profilesTypeIsAudio, !selectProfileForAudioFiles, profile.Name);
			};
			cMenu.Items.Add(miCreateProfile);
			#endregion

			if (!profile.IsReadOnly)
			{
				#region edit profile
				MenuItem miEditProfile = new MenuItem();
				miEditProfile.Header = (string)FindResource("IDS_ADVENCODING_MENU_EDIT_PROFILE");
				miEditProfile.Click += delegate(object sender, RoutedEventArgs e)
				{
					IsOpen = false;
					epDataModel.editProfile(profilesTypeIsAudio, !selectProfileForAudioFiles, profile.Name);
				};
				cMenu.Items.Add(miEditProfile);
				#endregion

				#region delete profile
				MenuItem miDeleteProfile = new MenuItem();
				miDeleteProfile.Header = (string)FindResource("IDS_ADVENCODING_MENU_DELETE_PROFILE");
				miDeleteProfile.Click += delegate(object sender, RoutedEventArgs e)
				{
					IsOpen = false;
					// Delete passes only the profile type and the name, without the audio/video
					// target flag.
					epDataModel.deleteProfile(profilesTypeIsAudio, profile.Name);
				};
				cMenu.Items.Add(miDeleteProfile);
				#endregion
			}

			return cMenu;
		}


		/// <summary>
		/// Creates the complex item representing a category
		/// </summary>
		/// <param name="category"></param>
		/// <param name="trvi"></param>
		private void MakeCategory(ICategory category, TreeViewItem trvi)
		{
			// The header has a 16-pixel icon column and a description column filling the rest.
			Grid g = new Grid();
			// First column - for image
			ColumnDefinition firstColumn = new ColumnDefinition();
			firstColumn.Width = new GridLength(16,GridUnitType.Pixel);
			// Second column - for the description
			ColumnDefinition secondColumn = new ColumnDefinition();
			secondColumn.Width = new GridLength(1, GridUnitType.Star);

			g.ColumnDefinitions.Add(firstColumn);
			g.ColumnDefinitions.Add(secondColumn);

			Image img = new Image();
			if (!string.IsNullOrEmpty(category.IconName))
			{
				BitmapImage imgIcon = localSkin.GetSkinImage(sdfName, cmpName, "category_bitmaps", category.IconName);
				if (imgIcon != null)
				{
					img.BeginInit();
					img.Source = ImageUtils.GetImageWithTransparentBackground(imgIcon,System.Windows.Media.Colors.White);
					img.EndInit();
				}
			}
			Grid.SetColumn(img, 0);
			g.Children.Add(img);

			// Create TextBlock for category description
			TextBlock tb = new TextBlock();
			tb.Text = category.Description;

			Grid.SetColumn(tb, 1);
			g.Children.Add(tb);

			trvi.Header = g;

			// A category with null Profiles gets only its header and no hover, press or selection
			// handling.
			if (category.Profiles != null)
			{
				var lstProfiles = category.Profiles;

				#region creating the events
				trvi.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(
					delegate(object sender, MouseButtonEventArgs e)
				{
					trvi.IsSelected = false;
					delayingTimer.Tag = trvi;
					trvi.Tag = lstProfiles;
					timer_Tick(delayingTimer, null);
				});

				// Hovering fills both tags now, so the tick after 500 ms finds the list.
				trvi.MouseEnter += new MouseEventHandler(
					delegate(object sender, MouseEventArgs e)
				{
					// Start timer to simulate delayed mouse button click
					delayingTimer.Start();
					delayingTimer.Tag = trvi;
					trvi.Tag = lstProfiles;
					RevertTemporaryCategoryColorToNormal();
					// Don't change color if this is currently the selected category
					if (previousSelectedCategory != trvi)
					{
						trvi.Background = mouseOverBgBrush;
						temporaryHighlightedCategory = trvi;
					}
				});

				trvi.MouseLeave += new MouseEventHandler(
					delegate(object sender, MouseEventArgs e)
				{
					delayingTimer.Stop();
					RevertTemporaryCategoryColorToNormal();
				});

				trvi.Selected += delegate(object sender, RoutedEventArgs e)
				{
					// The items aren't really "Selected"
					trvi.IsSelected = false;
				};
				#endregion
				// When the category holds the selected profile, the right pane is filled now. A
				// later tick on this same item then finds it already selected and keeps the list.
				IProfile lastProfile = null;
				// Check if the selected profiles are within the active group
				if (CheckIfCurrentProfileIsInList(lstProfiles, ref lastProfile))
				{
					// If several categories hold a match, the pane ends up showing the last one
					// built.
					lsbListOfProfiles.Items.Clear();
					ListBoxItem selectedProfile = null;
					foreach (IProfile pp in lstProfiles)
					{
						ListBoxItem profileItem = MakeProfileInCategory(pp);
						IProfile tempProfile = pp;
						profileItem.MouseLeftButtonUp += delegate(object sender, MouseButtonEventArgs e)
						{
							epDataModel.selectProfile(selectProfileForAudioFiles, tempProfile);
							IsOpen = false;
							lsbListOfProfiles.Items.Clear();
						};

						if (lastProfile == pp)
						{
							// The selected profile's row uses a resource reference and is recorded
							// as previousProfile so hovering elsewhere resets it.
							profileItem.SetResourceReference(ListBoxItem.BackgroundProperty, strSelectedBgBrush);
							previousProfile = profileItem;
							selectedProfile = profileItem;
						}
						lsbListOfProfiles.Items.Add(profileItem);
					}

					string lastSelectedCategory = string.Empty; ;
					// The create item gets the first profile's Name as its base, or an empty
					// string when the list is empty.
					if (lstProfiles.Count > 0)
						lastSelectedCategory = lstProfiles[0].Name;
					ListBoxItem lsbiCustomProfile = new ListBoxItem();
					lsbiCustomProfile = MakeCustomProfileInCategory(lastSelectedCategory);
					lsbiCustomProfile.MouseEnter += delegate(object sender, MouseEventArgs e)
					{
						RevertProfileColorToNormal();
						lsbiCustomProfile.Background = mouseOverBgBrush;
						previousProfile = lsbiCustomProfile;
					};
					lsbiCustomProfile.MouseLeave += delegate(object sender, MouseEventArgs e)
					{
						lsbiCustomProfile.Background = Brushes.Transparent;
					};

					lsbiCustomProfile.PreviewMouseLeftButtonDown += delegate(object sender, MouseButtonEventArgs e)
					{
						lsbiCustomProfile.Background = selectedBgBrush;
					};

					lsbListOfProfiles.Items.Add(lsbiCustomProfile);

					// Resets whatever item was marked as selected earlier during this build before
					// this category takes the selected brush.
					RevertCategoryColorToNormal();
					trvi.SetResourceReference(TreeViewItem.BackgroundProperty, strSelectedBgBrush);
					previousSelectedCategory = trvi;

					// Scrolls so the currently selected profile is visible when the popup opens.
					if (selectedProfile != null)
						lsbListOfProfiles.ScrollIntoView(selectedProfile);
				}
			}
		}

		/// <summary>
		/// Assigning a brush here replaces a resource reference set earlier with
		/// SetResourceReference.
		/// </summary>
		private void RevertCategoryColorToNormal()
		{
			if (previousSelectedCategory != null)
				previousSelectedCategory.Background = defaultBackgroundBrush;
		}

		private void RevertTemporaryCategoryColorToNormal()
		{
			// The selected item is skipped so it keeps its selected brush.
			if (temporaryHighlightedCategory != null)
				if (temporaryHighlightedCategory != previousSelectedCategory)
					temporaryHighlightedCategory.Background = defaultBackgroundBrush;
		}

		private void RevertProfileColorToNormal()
		{
			// Resets whichever right-pane element was highlighted last. A null previousProfile
			// matches neither branch.
			if (previousProfile is Control)
				((Control)previousProfile).Background = defaultBackgroundBrush;
			else if (previousProfile is Grid)
				((Grid)previousProfile).Background = defaultBackgroundBrush;
		}

		/// <summary>
		/// Returns the first profile whose FriendlyName equals the model's selected audio or video
		/// name through lastProfile. With no match or an empty list it returns false and leaves
		/// lastProfile unchanged.
		/// </summary>
		private bool CheckIfCurrentProfileIsInList(IList<IProfile> lstProfiles, ref IProfile lastProfile)
		{
			if (selectProfileForAudioFiles)
			{
				foreach (IProfile ep1 in lstProfiles)
					if (ep1.FriendlyName == epDataModel.SelectedAudioProfile)
					{
						lastProfile = ep1;
						return true;
					}
			}
			else
			{
				foreach (IProfile ep1 in lstProfiles)
					if (ep1.FriendlyName == epDataModel.SelectedVideoProfile)
					{
						lastProfile = ep1;
						return true;
					}
			}
			return false;
		}


		/// <summary>
		/// Creates the complex item representing a profile group
		/// </summary>
		/// <param name="profilesGroup"></param>
		/// <param name="trvi"></param>
		private void MakeGroup(IGroup profilesGroup, TreeViewItem trvi)
		{
			Grid g = new Grid();
			// The header width follows the tree's Width property (not ActualWidth), one-way.
			g.SetBinding(FrameworkElement.WidthProperty, GetControlBinding(FrameworkElement.WidthProperty, this.trvListOfCategories));
			// First column - for the description
			ColumnDefinition firstColumn = new ColumnDefinition();
			// The text column fits its content, and the separator's star column takes the
			// remaining width, so a line runs after the group name.
			firstColumn.Width = new GridLength(0, GridUnitType.Auto);
			// Second column - for the separator
			ColumnDefinition secondColumn = new ColumnDefinition();
			secondColumn.Width = new GridLength(1, GridUnitType.Star);

			g.ColumnDefinitions.Add(firstColumn);
			g.ColumnDefinitions.Add(secondColumn);

			// Create TextBlock for group description
			TextBlock tb = new TextBlock();
			tb.Text = profilesGroup.Description;
			Grid.SetColumn(tb, 0);

			Separator sp = new Separator();
			sp.HorizontalAlignment = HorizontalAlignment.Stretch;
			Grid.SetColumn(sp, 1);


			g.Children.Add(tb);
			g.Children.Add(sp);
			trvi.Header = g;

			// Tag keeps the description as the dictionary key for the Expanded and Collapsed
			// handlers.
			trvi.Tag = profilesGroup.Description;
			// The groups aren't really "Selected"
			trvi.Selected += delegate(object sender, RoutedEventArgs e)
			{
				trvi.IsSelected = false;
			};

			// Restores the saved expansion. A group not seen before opens expanded and is
			// recorded. Without a dictionary, a new one is created and used from then on.
			if (stateOfGroups != null)
			{
				if (stateOfGroups.ContainsKey(profilesGroup.Description))
					trvi.IsExpanded = stateOfGroups[profilesGroup.Description];
				else
				{
					trvi.IsExpanded = true;
					stateOfGroups.Add(profilesGroup.Description, true);
				}
			}
			else
			{
				stateOfGroups = new Dictionary<string, bool>();
				trvi.IsExpanded = true;
				stateOfGroups.Add(profilesGroup.Description, true);
			}
			// Attached after IsExpanded is restored, so the restore itself does not write back.
			// The indexer adds or overwrites the entry.
			trvi.Expanded += delegate(object sender, RoutedEventArgs e)
			{
				stateOfGroups[(string)trvi.Tag] = true;
			};

			trvi.Collapsed += delegate(object sender, RoutedEventArgs e)
			{
				stateOfGroups[(string)trvi.Tag] = false;
			};
		}

		private void BindTextToControl(TextBlock txt, Type type)
		{
			// Each text property follows the same property on the nearest ancestor of the given
			// type.
			txt.SetBinding(TextBlock.ForegroundProperty, RelativeBindToControl(Control.ForegroundProperty, type));
			txt.SetBinding(TextBlock.FontFamilyProperty, RelativeBindToControl(Control.FontFamilyProperty, type));
			txt.SetBinding(TextBlock.FontSizeProperty, RelativeBindToControl(Control.FontSizeProperty, type));
			txt.SetBinding(TextBlock.FontStyleProperty, RelativeBindToControl(Control.FontStyleProperty, type));
			txt.SetBinding(TextBlock.FontWeightProperty, RelativeBindToControl(Control.FontWeightProperty, type));
		}

		private void BindStyleToControl(Control trvi, Type typeOfParentControl)
		{
			// The control takes the Style of its nearest ancestor of the given type. For tree
			// items that ancestor is the group item.
			trvi.SetBinding(Control.StyleProperty, RelativeBindToControl(Control.StyleProperty, typeOfParentControl));
		}

		private BindingBase RelativeBindToControl(DependencyProperty property, Type type)
		{
			// Searches for the nearest ancestor of the given type, one level by default, using the
			// property's Name as the path.
			RelativeSource tvRelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor);
			tvRelativeSource.AncestorType = type;

			return new Binding(property.Name)
			{
				RelativeSource = tvRelativeSource
			};
		}

		private BindingBase GetControlBinding(DependencyProperty property, object control)
		{
			// A one-way binding to the named property on a fixed source object.
			return new Binding(property.Name)
			{
				Mode = BindingMode.OneWay,
				Source = control
			};
		}

		protected override void OnClosed(EventArgs e)
		{
			// Detaches styles from every item and empties both panes, so the next
			// OpenEncodingProfilesMenu rebuilds them from the model.
			foreach (Control item in lsbListOfProfiles.Items)
			{
				item.Style = null;
				item.RemoveAllStylesFromChildren();
			}
			lsbListOfProfiles.Items.Clear();

			foreach (Control item in trvListOfCategories.Items)
			{
				item.Style = null;
				item.RemoveAllStylesFromChildren();
			}
			trvListOfCategories.Items.Clear();
			// The base close runs last, after both panes are emptied.
			base.OnClosed(e);
		}

	}
}
