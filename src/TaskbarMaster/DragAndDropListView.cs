using System.Drawing;
using System.Windows.Forms;

namespace TaskbarMaster
{
    /// <summary>
    /// A list view whose items the user reorders by dragging them.
    /// </summary>
    class DragAndDropListView : ListView
    {
        public DragAndDropListView()
        {
            AllowDrop = true;
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            DoDragDrop(e.Item, DragDropEffects.Move);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            e.Effect = e.Data.GetDataPresent(typeof(ListViewItem)) ? DragDropEffects.Move : DragDropEffects.None;
        }

        /// <summary>
        /// The dragged item takes the place of the item it is dropped on, or goes last.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            ListViewItem item = (ListViewItem)e.Data.GetData(typeof(ListViewItem));
            Point point = PointToClient(new Point(e.X, e.Y));
            ListViewItem target = GetItemAt(point.X, point.Y);
            if (item == null || item.ListView != this || item == target)
            {
                return;
            }
            int index = (target == null) ? Items.Count - 1 : target.Index;
            Items.Remove(item);
            Items.Insert(index, item);
        }
    }
}
