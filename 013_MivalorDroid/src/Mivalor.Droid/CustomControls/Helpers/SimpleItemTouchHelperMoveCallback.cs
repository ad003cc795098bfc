/*
 * An ItemTouchHelper callback for long-press drag reordering. While IsMoveActive is true, items
 * drag up and down, and also sideways under a GridLayoutManager. Each move between holders of the
 * same view type goes to the adapter. Selection and clearing are reported to holders implementing
 * IItemTouchHelperViewHolder, and OnItemDropped fires when a drag ends. Swiping is switched off.
 */
using System;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;

namespace Mivalor.Droid.CustomControls.Helpers
{
    public class SimpleItemTouchHelperMoveCallback : ItemTouchHelper.Callback
    {
        private readonly IItemTouchHelperAdapter adapter;
        private readonly LinearLayoutManager layoutManager;

        /// <summary>
        /// Starts true; false disables long-press drag, returns no movement flags and refuses
        /// moves.
        /// </summary>
        public bool IsMoveActive { get; set; }

        public EventHandler OnItemDropped;

        public SimpleItemTouchHelperMoveCallback(IItemTouchHelperAdapter adapter, LinearLayoutManager layoutManager)
        {
            this.adapter = adapter;
            this.layoutManager = layoutManager;
            IsMoveActive = true;
        }

        public override bool IsLongPressDragEnabled => IsMoveActive;

        public override bool IsItemViewSwipeEnabled => false;

        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            if (!IsMoveActive)
            {
                return MakeMovementFlags(0, 0);
            }
            var dragFlags = ItemTouchHelper.Up | ItemTouchHelper.Down;
            // GridLayoutManager derives from LinearLayoutManager, so a grid passes the constructor
            // and gets sideways drag here.
            if (layoutManager is GridLayoutManager)
            {
                dragFlags |= ItemTouchHelper.Left | ItemTouchHelper.Right;
            }
            return MakeMovementFlags(dragFlags, 0);
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder source, RecyclerView.ViewHolder target)
        {
            // Moves across different view types are refused; the adapter's answer tells
            // ItemTouchHelper whether the item actually moved.
            if (!IsMoveActive || source.ItemViewType != target.ItemViewType)
            {
                return false;
            }
            return adapter.OnItemMove(source.AdapterPosition, target.AdapterPosition);
        }

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            adapter.OnItemDismiss(viewHolder.AdapterPosition);
        }

        public override void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState)
        {
            if (actionState != ItemTouchHelper.ActionStateIdle)
            {
                (viewHolder as IItemTouchHelperViewHolder)?.OnItemSelected();
            }
            base.OnSelectedChanged(viewHolder, actionState);
        }

        public override void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            base.ClearView(recyclerView, viewHolder);
            (viewHolder as IItemTouchHelperViewHolder)?.OnItemClear();
            // ClearView is called by ItemTouchHelper when an interaction and its animation finish,
            // so this fires once per drop.
            OnItemDropped?.Invoke(this, EventArgs.Empty);
        }
    }
}
