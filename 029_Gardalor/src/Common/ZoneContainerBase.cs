/*
 * Abstract owner of a list of ZoneMap items plus display state: enabled, locked, scale, visible,
 * selectable and resizable. Each Add method appends one item and then calls the OnItemsChanged
 * hook, which subclasses can override to react to the change. Items is readonly as a reference,
 * but the list itself can still be changed directly, and doing so bypasses the hook.
 */
using System.Collections.Generic;

namespace Gardalor.Common
{
	public abstract class ZoneContainerBase
	{
		public void AddDefaultItem()
		{
			ZoneMap item = new ZoneMap();
			this.Items.Add(item);
			this.OnItemsChanged();
		}

		public void AddSizedItem(float sensitivity, float opacity)
		{
			// Tolerance is set to 0 here, while sensitivity and opacity are clamped to [0, 1] by
			// ZoneMap.
			ZoneMap item = new ZoneMap(0f, sensitivity, opacity);
			this.Items.Add(item);
			this.OnItemsChanged();
		}

		public void AddItem(ZoneMap item)
		{
			this.Items.Add(item);
			this.OnItemsChanged();
		}

		protected int GetItemCount()
		{
			return this.Items.Count;
		}

		protected virtual void OnItemsChanged()
		{
		}

		public bool GetEnabled()
		{
			return this.Enabled;
		}

		public double GetScale()
		{
			return this.Scale;
		}

		public void SetScale(double scale)
		{
			this.Scale = scale;
		}

		public bool GetVisible()
		{
			return this.Visible;
		}

		public void SetVisible(bool visible)
		{
			this.Visible = visible;
		}

		
		public readonly List<ZoneMap> Items = new List<ZoneMap>();

		protected bool Enabled;

		protected bool Locked;

		protected double Scale;

		protected bool Visible;


		/// <summary>
		/// These two default to true; the other flags start false and Scale starts at 0.
		/// </summary>
		protected bool Selectable = true;

		protected bool Resizable = true;
	}
}
