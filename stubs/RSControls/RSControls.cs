// Stand-in for the maker's BelsaTra.RSControls control library (not available): plain code-only
// WPF controls with only the members the program's views use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace BelsaTra.RSControls
{
	/// <summary>Skinnable push button.</summary>
	public class RSButton : Button
	{
	}

	/// <summary>Skinnable toggle button.</summary>
	public class RSToggleButton : ToggleButton
	{
	}

	/// <summary>
	/// Check box drawn as a skinnable toggle button; IsChecked is a plain bool.
	/// </summary>
	public class RSCheckBox : ToggleButton
	{
		public new bool IsChecked
		{
			get { return base.IsChecked == true; }
			set { base.IsChecked = value; }
		}
	}

	/// <summary>
	/// Multi-state button: every state has its own face (background), chosen by SetState.
	/// </summary>
	public class MMSButton : Button
	{
		private int state;
		private readonly List<Brush> stateFaces = new List<Brush>();

		public void SetState(int newState)
		{
			state = newState;
			if (state >= 0 && state < stateFaces.Count && stateFaces[state] != null)
				Background = stateFaces[state];
		}

		public int GetState()
		{
			return state;
		}

		/// <summary>Sets the faces of the states 0..n-1 and shows the current one.</summary>
		public void SetStateFaces(IList<Brush> faces)
		{
			stateFaces.Clear();
			stateFaces.AddRange(faces);
			SetState(state);
		}
	}

	/// <summary>Grid view column that stretches to its content when its Width is reset to NaN.</summary>
	public class AutoStretchColumn : GridViewColumn
	{
	}

	/// <summary>Combo box whose drop-down scrolls by pixels instead of by items.</summary>
	public class SmoothScrollComboBox : ComboBox
	{
		public SmoothScrollComboBox()
		{
			ScrollViewer.SetCanContentScroll(this, false);
		}
	}

	/// <summary>Text box with an info text shown while it is empty.</summary>
	public class InfoTextBox : Grid
	{
		private readonly TextBox textBox = new TextBox();
		private readonly TextBlock info = new TextBlock();

		public InfoTextBox()
		{
			info.IsHitTestVisible = false;
			info.Foreground = Brushes.Gray;
			info.Margin = new Thickness(4, 2, 0, 0);
			Children.Add(textBox);
			Children.Add(info);
			textBox.TextChanged += delegate { UpdateInfo(); };
			textBox.GotKeyboardFocus += delegate { UpdateInfo(); };
			textBox.LostKeyboardFocus += delegate { UpdateInfo(); };
		}

		public TextBox TextBoxControl
		{
			get { return textBox; }
		}

		public string InfoText
		{
			get { return info.Text; }
			set { info.Text = value; UpdateInfo(); }
		}

		private void UpdateInfo()
		{
			info.Visibility = (textBox.Text.Length == 0 && !textBox.IsKeyboardFocused) ? Visibility.Visible : Visibility.Collapsed;
		}
	}

	/// <summary>A proposal whose text for the field differs from how it is listed (its ToString).</summary>
	public interface SearchProposalInterface
	{
		string SearchText { get; }
	}

	/// <summary>
	/// Text field with a drop-down of proposals: raises NeedProposals while the user types (the
	/// handler fills ItemsSource) and SelectionDone when a proposal is picked or Enter is pressed.
	/// </summary>
	public class SearchProposalUserControl : UserControl
	{
		public static readonly RoutedEvent NeedProposalsEvent = EventManager.RegisterRoutedEvent(
			"NeedProposals", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchProposalUserControl));

		public static readonly RoutedEvent SelectionDoneEvent = EventManager.RegisterRoutedEvent(
			"SelectionDone", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchProposalUserControl));

		private readonly InfoTextBox infoText = new InfoTextBox();
		private readonly ListBox proposals = new ListBox();
		private readonly Popup popup = new Popup();
		private bool settingText;
		private IEnumerable itemsSource = new object[0];

		public SearchProposalUserControl()
		{
			MaxProposalCount = 10;
			NameScope.SetNameScope(this, new NameScope());
			RegisterName("infoText", infoText);

			popup.Child = proposals;
			popup.PlacementTarget = infoText;
			popup.Placement = PlacementMode.Bottom;
			popup.StaysOpen = false;
			proposals.MaxHeight = 200;

			Grid root = new Grid();
			root.Children.Add(infoText);
			root.Children.Add(popup);
			Content = root;

			infoText.TextBoxControl.TextChanged += delegate
			{
				if (settingText) return;
				proposals.SelectedItem = null;
				RaiseEvent(new RoutedEventArgs(NeedProposalsEvent, this));
			};
			infoText.TextBoxControl.PreviewKeyDown += TextBox_PreviewKeyDown;
			proposals.MouseUp += delegate { if (proposals.SelectedItem != null) Pick(); };
		}

		public event RoutedEventHandler NeedProposals
		{
			add { AddHandler(NeedProposalsEvent, value); }
			remove { RemoveHandler(NeedProposalsEvent, value); }
		}

		public event RoutedEventHandler SelectionDone
		{
			add { AddHandler(SelectionDoneEvent, value); }
			remove { RemoveHandler(SelectionDoneEvent, value); }
		}

		public string Text
		{
			get { return infoText.TextBoxControl.Text; }
			set { infoText.TextBoxControl.Text = value; }
		}

		public int MaxProposalCount { get; set; }

		public object SelectedItem
		{
			get { return proposals.SelectedItem; }
		}

		/// <summary>The proposals, shown in the drop-down while there are any.</summary>
		public IEnumerable ItemsSource
		{
			get { return itemsSource; }
			set
			{
				itemsSource = value ?? new object[0];
				proposals.ItemsSource = itemsSource;
				popup.IsOpen = infoText.TextBoxControl.IsKeyboardFocused && itemsSource.GetEnumerator().MoveNext();
			}
		}

		private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Down && popup.IsOpen)
			{
				proposals.SelectedIndex = Math.Min(proposals.SelectedIndex + 1, proposals.Items.Count - 1);
				e.Handled = true;
			}
			else if (e.Key == Key.Up && popup.IsOpen)
			{
				proposals.SelectedIndex = Math.Max(proposals.SelectedIndex - 1, -1);
				e.Handled = true;
			}
			else if (e.Key == Key.Escape)
			{
				popup.IsOpen = false;
			}
			else if (e.Key == Key.Enter)
			{
				Pick();
				e.Handled = true;
			}
		}

		private void Pick()
		{
			popup.IsOpen = false;
			if (proposals.SelectedItem != null)
			{
				settingText = true;
				SearchProposalInterface proposal = proposals.SelectedItem as SearchProposalInterface;
				Text = proposal != null ? proposal.SearchText : proposals.SelectedItem.ToString();
				settingText = false;
				infoText.TextBoxControl.CaretIndex = Text.Length;
			}
			RaiseEvent(new RoutedEventArgs(SelectionDoneEvent, this));
		}
	}
}
