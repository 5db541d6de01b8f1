/*
 * Lets the user pick several channels from the channel tree, with a check box on every channel and
 * every sec object node, and returns the ids of the checked channels. Channel boxes start checked
 * from the id list passed in. Each sec object box shows checked, indeterminate or unchecked
 * according to how many of its child channels are checked. Toggling a channel recomputes the sec
 * objects that contain it. Toggling a sec object pushes its state down to its children and then
 * recomputes its direct parents, with every programmatic update going through SetCheBoxState so
 * that it does not re-enter the handlers.
 */
namespace CameraView.Controls.ChannelSelection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using CameraView.Localization;
    using CydaTra.ConfigObjects;

    /// <summary>
    /// Check box that keeps the sec object it stands for, so handlers can reach that object's child
    /// channels and child sec objects.
    /// </summary>
    public class SecObjectCheckBox : CheckBox
    {
        public XmlSecObjectInfo SecObject { get; private set; }

        public SecObjectCheckBox(XmlSecObjectInfo secObject)
        {
            SecObject = secObject;
        }
    }

    public class SelectMultiChannelWindow : SelectChannelWindow
    {
        private readonly List<Guid> _initiallySelectedChannels;
        private readonly List<ChannelCheckBox> _channelsList = new List<ChannelCheckBox>();
        private readonly List<SecObjectCheckBox> _secObjectsCbList = new List<SecObjectCheckBox>();

        public SelectMultiChannelWindow(List<Guid> channelIds)
        {
            // Must be assigned before LoadChannelsTreeView, because the header overrides below
            // read it while the tree is built.
            _initiallySelectedChannels = channelIds;
            LoadChannelsTreeView();
            Title = Localization.SelectChannelsText;
            AutoSelectGridCb.Visibility = Visibility.Visible;
            SelectAllButton.Visibility = Visibility.Visible;
            ClearAllSelectionButton.Visibility = Visibility.Visible;
            SelectAllButton.Click += SelectAllButton_Click;
            ClearAllSelectionButton.Click += ClearAllSelectionButton_Click;
        }

        private void ClearAllSelectionButton_Click(object sender, EventArgs e)
        {
            foreach (var channelCheckBox in _channelsList)
            {
                channelCheckBox.IsChecked = false;
            }
            foreach (var secObjectCheckBox in _secObjectsCbList)
            {
                secObjectCheckBox.IsChecked = false;
            }
            CollapseAll();
        }

        private void SelectAllButton_Click(object sender, EventArgs e)
        {
            foreach (var channelCheckBox in _channelsList)
            {
                channelCheckBox.IsChecked = true;
            }
            foreach (var secObjectCheckBox in _secObjectsCbList)
            {
                secObjectCheckBox.IsChecked = true;
            }
            ExpandAll();
        }

        /// <summary>
        /// Compares with true because IsChecked is nullable, so unchecked and indeterminate boxes
        /// both count as not selected.
        /// </summary>
        public List<Guid> GetSelectedChannels()
        {
            return _channelsList.Where(c => c.IsChecked==true).Select(c => c.Channel.Id).ToList();
        }

        protected object GetChildItemHeaderFromChannel(ChannelDescription channel)
        {
            var stackPanel = new StackPanel {Orientation = Orientation.Horizontal};
            // The handlers are attached after IsChecked is set in the initializer, so pre-checking
            // a channel does not fire channelChBox_CheckedChanged.
            var cb = new ChannelCheckBox(channel) {IsChecked = _initiallySelectedChannels.Contains(channel.Id)};
            stackPanel.Children.Add(cb);
            stackPanel.Children.Add(GetNameStackPanel(channel.Name, true));
            cb.Checked += channelChBox_CheckedChanged;
            cb.Unchecked += channelChBox_CheckedChanged;
            _channelsList.Add(cb);
            return stackPanel;
        }

        /// <summary>
        /// Recomputes only the sec objects whose direct child channels include the toggled one,
        /// using the live selection rather than the initial list.
        /// </summary>
        private void channelChBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            var channelCb = sender as ChannelCheckBox;
            if (channelCb == null) return;
            var changedSecObjectCheckBox =
                _secObjectsCbList.Where(cb => cb.SecObject.GetChildChannels().Contains(channelCb.Channel.Id));
            foreach (var chBox in changedSecObjectCheckBox)
            {
                SetSecObjectCheckBoxState(chBox, GetSelectedChannels());
            }
        }

        protected override void SetChannelChildItem(ChannelDescription channel, TreeViewItem channelChildItem)
        {
            channelChildItem.Header = GetChildItemHeaderFromChannel(channel);
            if (_initiallySelectedChannels.Contains(channel.Id))
            {
                ExpandTreeItem(channelChildItem);
            }
        }

        protected override void SetSecObjectHeader(HeaderedItemsControl headeredItem, XmlSecObjectInfo secObject)
        {
            var stackPanel = new StackPanel {Orientation = Orientation.Horizontal};
            var chBox = new SecObjectCheckBox(secObject);
            stackPanel.Children.Add(chBox);
            stackPanel.Children.Add(GetNameStackPanel(secObject.Name, false));
            // This first SetCheBoxState call is also what attaches secObjectChBox_CheckedChanged
            // to the new box: removing an unattached handler does nothing, and the handler is then
            // added.
            SetSecObjectCheckBoxState(chBox, _initiallySelectedChannels);
            _secObjectsCbList.Add(chBox);
            headeredItem.Header = stackPanel;
        }

        /// <summary>
        /// None of the child channels selected gives false, some gives null (indeterminate) and all
        /// gives true, and the all check comes last so it wins. With children A and B and selection
        /// {A}, the result is null. A sec object with no child channels gets true, because All over
        /// an empty sequence is true.
        /// </summary>
        private void SetSecObjectCheckBoxState(SecObjectCheckBox chBox, List<Guid> selectedChannels)
        {
            var xmlSecObject = chBox.SecObject;
            var allSelected = xmlSecObject.GetChildChannels().All(selectedChannels.Contains);
            var anySelected = xmlSecObject.GetChildChannels().Any(selectedChannels.Contains);
            bool? newState = false;
            if (anySelected) newState = null;
            if (allSelected) newState = true;
            SetCheBoxState(chBox, secObjectChBox_CheckedChanged, newState);
        }

        private void secObjectChBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            var secObjectCheckBox = sender as SecObjectCheckBox;
            if (secObjectCheckBox == null) return;
            foreach (var channel in secObjectCheckBox.SecObject.GetChildChannels())
            {
                var checkBox = _channelsList.FirstOrDefault(c => c.Channel.Id == channel);
                if (checkBox == null) continue;
                SetCheBoxState(checkBox, channelChBox_CheckedChanged, secObjectCheckBox.IsChecked);
            }
            // Child sec object boxes take the same state without raising their handler, so their
            // own children are not updated from here.
            foreach (var childSecObject in secObjectCheckBox.SecObject.GetChildSecObjects())
            {
                var cb =
                    _secObjectsCbList.FirstOrDefault(
                        so => so.SecObject.Id == childSecObject.Id);
                if (cb == null) return;
                SetCheBoxState(cb, secObjectChBox_CheckedChanged, secObjectCheckBox.IsChecked);
            }
            // Recomputes direct parents, meaning those that list this sec object among their
            // children; that update also bypasses the handler, so the change climbs one level
            // only.
            foreach (var checkBox in _secObjectsCbList)
            {
                if (!checkBox.SecObject.GetChildSecObjects().Select(so => so.Id).Contains(secObjectCheckBox.SecObject.Id)) continue;
                SetSecObjectCheckBoxState(checkBox, GetSelectedChannels());
            }

        }

        /// <summary>
        /// Detaches the handler, sets the state and reattaches it, so programmatic changes do not
        /// bounce between channel and sec object handlers; the handler is attached afterwards even
        /// if it was not before.
        /// </summary>
        private void SetCheBoxState(CheckBox cb, RoutedEventHandler eventHandler, bool? state)
        {
            cb.Checked -= eventHandler;
            cb.Unchecked -= eventHandler;
            cb.IsChecked = state;
            cb.Checked += eventHandler;
            cb.Unchecked += eventHandler;
        }

        public bool IsAutoSelectGridEnabled()
        {
            // A null, indeterminate state counts as disabled.
            return (AutoSelectGridCb.IsChecked == true) ? true : false;
        }
    }
}
