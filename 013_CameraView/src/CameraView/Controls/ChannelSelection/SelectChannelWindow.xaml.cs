/*
 * Shows a child window with a tree of security objects and their channels, lets the user pick one
 * channel, and previews the highlighted channel live. The tree is built recursively from the
 * server configuration's root security object, and every channel item is recorded in a map to its
 * description. Selecting a channel item detaches the preview from its old channel, switches the
 * preview camera and updates the id exposed by SelectedChannelId. Enter, a fast second click or OK
 * sets DialogResult to true. Typing in the search box filters channels by name, and closing the
 * window stops the preview manager's timers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CameraView.Brirarel;
using CydaTra;
using CydaTra.ConfigObjects;
using CydaTra.MacroscopManagerFiles;

namespace CameraView.Controls.ChannelSelection
{
    public partial class SelectChannelWindow : ChildWindow
    {
        #region Private fields

        private static readonly Uri CameraImageUri = new Uri("/CameraView;component/Images/OtherIcons/camera.png",
                                                             UriKind.Relative);

        private static readonly Uri SecObjectImageUri = new Uri("/CameraView;component/Images/OtherIcons/building.png",
                                                                UriKind.Relative);

        /// <summary>
        /// Only channel items are keys here; security-object items never are, so expand, collapse
        /// and search reach security objects only as ancestors of channel items.
        /// </summary>
        private readonly Dictionary<TreeViewItem, ChannelDescription> _tvItemToGuid =
            new Dictionary<TreeViewItem, ChannelDescription>();

        /// <summary>
        /// Starts as the id given to the public constructor and is replaced on each channel
        /// selection, so it holds the last highlighted channel even if the dialog is cancelled.
        /// </summary>
        private Guid _selectedChannelId;
        /// <summary>
        /// Tick count of the previous left-button release on any channel item, used to detect a
        /// double click.
        /// </summary>
        private int _lastClickTickCount;

        #endregion

        #region Properties

        public Guid SelectedChannelId
        {
            get { return _selectedChannelId; }
        }

        protected readonly ChannelContainerManager CameraManager = new ChannelContainerManager();

        #endregion

        #region Constructors

        /// <summary>
        /// Для десайнера
        /// </summary>
        protected SelectChannelWindow()
        {
            InitializeComponent();
            // The preview control is put in preview mode and registered with CameraManager, so
            // that later ChangeChannel and ClearAndStopTimers calls act on it.
            CcPreview.PreviewMode = true;

            CcPreview.StopAnimation();
            CameraManager.AddCamera(CcPreview);

            Closing += SelectChannelWindow_OnClosing;
            OkButton.Click += OKButton_Click;
            CancelButton.Click += CancelButton_Click;

            ExpandAllButton.Click += ExpandAllButton_Click;
            CollapseAllButton.Click += CollapseAllButton_Click;

            SearchTextBox.TextChanged += TextBox_OnTextChanged;
        }

        private void CollapseAllButton_Click(object sender, EventArgs e)
        {
            CollapseAll();
        }

        protected void CollapseAll()
        {
            // Collapsing the ancestors of every channel item reaches every security object in the
            // tree, because a security object is only added when it holds a channel somewhere
            // below it.
            foreach (TreeViewItem item in _tvItemToGuid.Keys)
            {
                CollapseTreeItem(item);
            }
        }

        private void ExpandAllButton_Click(object sender, EventArgs e)
        {
            ExpandAll();
        }

        protected void ExpandAll()
        {
            foreach (TreeViewItem item in _tvItemToGuid.Keys)
            {
                ExpandTreeItem(item);
            }
        }

        public SelectChannelWindow(Guid channelId) : this()
        {
            // The id is stored before the tree is built so that SetChannelChildItem can select and
            // expand the matching item while it is being created.
            _selectedChannelId = channelId;
            LoadChannelsTreeView();
        }

        #endregion

        protected void LoadChannelsTreeView()
        {
            XmlSecObjectInfo secObject = ApplicationState.Macroscop.ServerConfig.RootSecObject;
            AddTreeViewItem(secObject, TvRoot);
            TvRoot.Focus();
        }

        private bool AddTreeViewItem(XmlSecObjectInfo secObject, ItemsControl item)
        {
            // A security object with no channels and no child objects adds nothing and reports
            // false, so its parent drops it.
            if (secObject.ChildChannels.Count + secObject.ChildSecObjects.Count < 1)
                return false;

            // установка имени объекта в команде
            var headeredItem = item as HeaderedItemsControl;
            if (headeredItem != null)
                SetSecObjectHeader(headeredItem, secObject);

            bool containsChild = false;

            // добавление дочерних секобъектов
            foreach (XmlSecObjectInfo objectInfo in secObject.ChildSecObjects)
            {
                var newSecObj = new TreeViewItem();
                // A child object is attached only if the recursion added something under it. For
                // example, an object whose only channels are missing from AvailableChannels
                // returns false and is left out.
                if (AddTreeViewItem(objectInfo, newSecObj))
                {
                    newSecObj.KeyDown += secObjectItem_KeyDown;
                    item.Items.Add(newSecObj);
                    containsChild = true;
                }
            }

            // добавление в текущий секобъект дочерних каналов
            foreach (Guid child in secObject.ChildChannels)
            {
                // Copies the loop variable into a local for the lambda to capture.
                Guid id = child;
                ChannelDescription channelDescription =
                    ApplicationState.Macroscop.ServerConfig.AvailableChannels.FirstOrDefault(c => c.Id == id);
                // Channels not listed in AvailableChannels are skipped and do not count toward
                // containsChild.
                if (channelDescription == null)
                    continue;

                var channelChildItem = new TreeViewItem();
                channelChildItem.MouseLeftButtonUp += channelItem_MouseLeftButtonUp;
                channelChildItem.KeyUp += channelItem_KeyUp;
                channelChildItem.Selected += channelItem_Selected;

                // The item is added to its parent before SetChannelChildItem runs, so it has a
                // Parent for ExpandTreeItem to walk.
                item.Items.Add(channelChildItem);

                SetChannelChildItem(channelDescription, channelChildItem);
                _tvItemToGuid[channelChildItem] = channelDescription;
                containsChild = true;
            }
            // True when at least one child object or channel item was added.
            return containsChild;
        }

        protected virtual void SetSecObjectHeader(HeaderedItemsControl headeredItem, XmlSecObjectInfo secObject)
        {
            headeredItem.Header = GetNameStackPanel(secObject.Name, false);
        }

        protected virtual void SetChannelChildItem(ChannelDescription channel, TreeViewItem channelChildItem)
        {
            channelChildItem.Header = GetNameStackPanel(channel.Name);
            // Marks the preselected channel and expands its ancestors that are already linked at
            // this point in the build.
            if (channel.Id == _selectedChannelId)
            {
                channelChildItem.IsSelected = true;
                ExpandTreeItem(channelChildItem);
            }
        }

        #region Expanded methods

        /// <summary>
        /// Changes only the ancestors of the item, never the item itself.
        /// </summary>
        protected void ExpandTreeItem(TreeViewItem channelChildItem)
        {
            foreach (var item in GetItemsParents(channelChildItem))
            {
                item.IsExpanded = true;
            }
        }

        protected void CollapseTreeItem(TreeViewItem channelChildItem)
        {
            foreach (var item in GetItemsParents(channelChildItem))
            {
                item.IsExpanded = false;
            }
        }

        /// <summary>
        /// Lazily yields ancestors from the nearest upward and stops at the first Parent that is
        /// not a TreeViewItem, such as the tree control itself.
        /// </summary>
        protected IEnumerable<TreeViewItem> GetItemsParents(TreeViewItem channelTvItem)
        {
            var parentItem = channelTvItem.Parent as TreeViewItem;
            while (parentItem != null)
            {
                yield return parentItem;
                parentItem = parentItem.Parent as TreeViewItem;
            }
        }
        #endregion

        private void channelItem_KeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Enter on a channel item closes the dialog as accepted.
            if (e.Key == Key.Enter)
                DialogResult = true;
        }

        private void secObjectItem_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Space)
            {
                var sendertvItem = sender as TreeViewItem;
                // KeyDown bubbles up through the ancestor items, so only the selected item toggles
                // and its ancestors ignore the key.
                if (sendertvItem == null || !sendertvItem.IsSelected)
                    return;

                sendertvItem.IsExpanded = !sendertvItem.IsExpanded;
            }
        }

        private void channelItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The difference is cast to uint so a negative value becomes huge rather than counting
            // as a quick click. For example, two releases 250 ms apart give 250, which is under
            // 300 and accepts the dialog.
            if (unchecked((uint)(Environment.TickCount - _lastClickTickCount)) < 300)
            {
                DialogResult = true;
            }

            // Recorded after the check, so each release is compared with the one before it.
            _lastClickTickCount = Environment.TickCount;
        }


        private void channelItem_Selected(object sender, RoutedEventArgs e)
        {
            // Selection changes are ignored once a dialog result is set.
            if (DialogResult.HasValue)
                return;

            var tvItemSelected = sender as TreeViewItem;
            MacroscopManager manager = ApplicationState.Macroscop;
            if (tvItemSelected == null || manager == null || !_tvItemToGuid.ContainsKey(tvItemSelected))
                return;

            // Завершаем отображение старого канала
            // во избежание перерасхода траффика
            if (CcPreview.Description != null)
            {
                // The old channel's frame channel removes this preview's id from its queue before
                // the preview moves to the new channel.
                FrameChannel previewedChannel = manager.GetFrameChannel(CcPreview.Description.Id);
                previewedChannel.FullDetachFromQueue(CcPreview.Id);
            }

            // The id is updated before the preview switches, so SelectedChannelId follows the
            // highlighted item.
            _selectedChannelId = _tvItemToGuid[tvItemSelected].Id;
            CcPreview.Description = _tvItemToGuid[tvItemSelected];
            CameraManager.ChangeChannel(CcPreview, CcPreview.Description);
            CcPreview.EnablePreviewView();

            manager.UpdateCamerasWithDelay();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        protected void SelectChannelWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, whether OK, Cancel or otherwise, and stops the manager that
            // holds the preview camera.
            CameraManager.ClearAndStopTimers();
        }

        /// <summary>
        /// Builds a header with a 15x15 icon and the name. Channels get the camera icon, and
        /// security objects pass false to get the building icon.
        /// </summary>
        protected static StackPanel GetNameStackPanel(string name, bool isChannel = true)
        {
            var panel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                };

            var iconImage = new Image
                {
                    Source = new BitmapImage(isChannel ? CameraImageUri : SecObjectImageUri),
                    Stretch = Stretch.Fill,
                    Width = 15,
                    Height = 15
                };
            var nameTextBlock = new TextBlock
                {
                    Text = name,
                    Margin = new Thickness(5, 0, 0, 0)
                };

            panel.Children.Add(iconImage);
            panel.Children.Add(nameTextBlock);
            return panel;
        }

        // поиск
        private void TextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            IEnumerable<TreeViewItem> allTvChilds = GetAllItemChildren();
            // An empty box, or one showing only its watermark, counts as no filter, and every item
            // is shown again.
            if (string.IsNullOrEmpty(SearchTextBox.Text) ||
                (SearchTextBox.DisplayWatermark && SearchTextBox.Text == SearchTextBox.Watermark))
            {
                foreach (var child in allTvChilds)
                {
                    child.Visibility = Visibility.Visible;
                }

                return;
            }

            // A case-insensitive substring match on channel names only. The query is lazy, so it
            // runs in the loop below, after everything has been hidden.
            IEnumerable<KeyValuePair<TreeViewItem, ChannelDescription>> searchedItems =
                _tvItemToGuid.Where(ti => ti.Value.Name.ToLower().Contains(SearchTextBox.Text.ToLower()));

            foreach (var child in allTvChilds)
            {
                // Everything is hidden first; matches and their ancestors are then made visible
                // again.
                child.Visibility = Visibility.Collapsed;
            }

            foreach (var searchedItem in searchedItems)
            {
                var searchedChannel = searchedItem.Key;
                searchedChannel.Visibility = Visibility.Visible;
                IEnumerable<TreeViewItem> parents = GetItemsParents(searchedChannel);
                foreach (var parent in parents)
                {
                    parent.Visibility = Visibility.Visible;
                    // Ancestors are expanded so that matching channels are in view.
                    parent.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Walks the tree depth-first with a stack and yields every TreeViewItem under TvRoot, both
        /// security objects and channels, skipping entries that are not TreeViewItems.
        /// </summary>
        private IEnumerable<TreeViewItem> GetAllItemChildren()
        {
            var objectToProcess = new Stack<TreeViewItem>();
            foreach (var item in TvRoot.Items)
            {
                var tvItem = item as TreeViewItem;
                if (tvItem == null)
                    continue;
                objectToProcess.Push(tvItem);
            }

            while (objectToProcess.Count > 0)
            {
                var item = objectToProcess.Pop();
                yield return item;
                foreach (var child in item.Items)
                {
                    var tvChild = child as TreeViewItem;
                    if (tvChild == null)
                        continue;
                    objectToProcess.Push(tvChild);
                }
            }
        }
    }
}
