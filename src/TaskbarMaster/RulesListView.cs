#region Using Directives

using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Common;

#endregion

namespace TaskbarMaster
{
	#region RulesListView Class

	// this class allows us to intercept the double click event on the list view!
	class RulesListView : DragAndDropListView
	{
		// private access to the event handler, initialized with an empty handler so it is never null
		private EventHandler _InterceptedDoubleClick = delegate { };
	
		// intercepted double click event
		public event EventHandler InterceptedDoubleClick
		{
			// Synchronized locks on this instance, so concurrent add and remove calls cannot lose
			// a subscriber while the delegate is being recombined.
			[ MethodImpl( MethodImplOptions.Synchronized ) ]
			add
			{
				_InterceptedDoubleClick = ( EventHandler ) Delegate.Combine( _InterceptedDoubleClick, value );
			}
			[ MethodImpl( MethodImplOptions.Synchronized ) ]
			remove
			{
				// The initial empty delegate is never passed to Remove, so the field keeps at
				// least one target and stays non-null.
				_InterceptedDoubleClick = ( EventHandler ) Delegate.Remove( _InterceptedDoubleClick, value );
			}
		}

		// constructor
		public RulesListView()
		{
			DoubleClick += new EventHandler( RulesListView_DoubleClick );
			MouseDoubleClick += new MouseEventHandler( RulesListView_MouseDoubleClick );
		}

		// in .NET you can only catch window messages from within the control that supports them
		// there is no way to do it from the outside - for example from the form that owns this control!
		protected override void WndProc( ref Message m )
		{
			// listen to the double click message only so we can raise our own double click event
			const int WM_LBUTTONDBLCLK = 0x0203;
			// Every message except the left-button double click goes to the base list view. The
			// double click never reaches it, so it is raised here instead.
			if( m.Msg != WM_LBUTTONDBLCLK ) {
				base.WndProc( ref m );
			} else {
				// No null check is needed because the field always holds the empty starting
				// delegate.
				_InterceptedDoubleClick( this, EventArgs.Empty );
			}
		}

		private ListViewItem SelectedItem {
			get {
				// we're never in multi-select mode so the number of selected listview items will always be either one or none
				ListView.SelectedListViewItemCollection items = SelectedItems;
				// This is null when nothing is selected. Callers must handle that case.
				return items.Count == 1 ? items[ 0 ] : null;
			}
		}

		private void RulesListView_MouseDoubleClick( object sender, MouseEventArgs e )
		{
			ListViewItem item = SelectedItem;
		}

		private void RulesListView_DoubleClick( object sender, EventArgs e )
		{
			ListViewItem item = SelectedItem;
		}

		// the regular double click event doesn't even fire so we have to do handle it differently
		protected override void OnDoubleClick( EventArgs e )
		{
			base.OnDoubleClick( e );

			ListViewItem item = SelectedItem;
		}

		// the regular mouse double click event doesn't even fire so we have to do handle it differently
		protected override void OnMouseDoubleClick( MouseEventArgs e )
		{
			base.OnMouseDoubleClick( e );

			ListViewItem item = SelectedItem;
		}
	}

	#endregion
}
