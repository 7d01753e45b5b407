using System;
using System.Windows;
using System.Windows.Controls;
using ManagedInterfaces;

namespace CytaRo
{
    /// <summary>
    /// Hosts a dialog of the native program. The native dialogs are absent, so it shows an empty
    /// placeholder; a wrapper that carries tab buttons (ITabButtonsWrapper) gets one button per tab,
    /// one that carries a button (IButtonWrapper) gets that button.
    /// </summary>
    public class MFCTabDlg : Border, IDisposable
    {
        private IUnmanagedDialogWrapper dialog;

        public MFCTabDlg(IUnmanagedDialogWrapper dialog)
        {
            this.dialog = dialog;
            IButtonWrapper button = dialog as IButtonWrapper;
            if (button != null)
            {
                Button b = new Button();
                b.Content = button.Caption;
                b.HorizontalAlignment = HorizontalAlignment.Right;
                b.VerticalAlignment = VerticalAlignment.Top;
                b.Click += delegate { button.OnClicked(); };
                Child = b;
            }
            ITabButtonsWrapper buttons = dialog as ITabButtonsWrapper;
            if (buttons == null)
                return;
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            foreach (TabTypes tt in buttons.Tabs)
            {
                TabTypes tab = tt;
                Button b = new Button();
                b.Content = tab.ToString();
                b.Click += delegate { buttons.OnTabClicked(tab); };
                panel.Children.Add(b);
            }
            Child = panel;
        }

        public void Dispose()
        {
            Child = null;
            dialog = null;
        }
    }

    /// <summary>
    /// The native tab strip's wrapper: the tabs it shows and what a click on one does.
    /// </summary>
    public interface ITabButtonsWrapper : IUnmanagedDialogWrapper
    {
        System.Collections.Generic.IList<TabTypes> Tabs { get; }
        void OnTabClicked(TabTypes tab);
    }

    /// <summary>
    /// A native dialog's wrapper whose placeholder keeps the dialog's one control, a button.
    /// </summary>
    public interface IButtonWrapper : IUnmanagedDialogWrapper
    {
        string Caption { get; }
        void OnClicked();
    }

    /// <summary>
    /// The tab for every tab type without a WPF view: it shows or hides the two hosted native dialogs.
    /// </summary>
    class MFCTormeraTab : ITormeraTab
    {
        public MFCTabDlg mainTab;
        public MFCTabDlg statusTab;

        public void OnActivated(bool active)
        {
            Visibility v = active ? Visibility.Visible : Visibility.Collapsed;
            if (mainTab != null)
                mainTab.Visibility = v;
            if (statusTab != null)
                statusTab.Visibility = v;
        }

        public void OnStopBeforeClosing() { }
        public TabTypes TabType() { return TabTypes.TT_UNDEFINED; }
        public void SetPPQCounters(PostProcessing.IPPQCountersStatus countersStatus) { }
        public void SetPPQButtonState(Visibility state) { }
        public double StatusDialogHeight() { return 0; }
        public void LoadSkin(BelsaTra.SkinParser.CSkin skin) { }
    }
}
