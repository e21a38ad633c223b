/*
 * Keeps a view model's bindable properties in a lazily created dictionary of BoundValue entries,
 * keyed by property name, and raises PropertyChanged when they change. Entries must be registered
 * with AddValueProperty or AddStatusProperty first; the Set and Get methods do nothing or return
 * defaults for names that were never added. The Silent setters change an entry and mark it dirty
 * without raising an event, and a later NotifyDirtyProperties call raises the deferred events in
 * one pass.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace GalleNia {

	public abstract class BaseModel : INotifyPropertyChanged {

		/// <summary>
		/// Holds either a string value or a boolean status for one property, plus a dirty flag for
		/// a change that has not yet been announced.
		/// </summary>
		protected class BoundValue {

			public BoundValue(bool status) {
				IsDirty = false;
				Status = status;
				Value = null;
			}

			public BoundValue(string value) {
				IsDirty = false;
				Status = false;
				Value = value;
			}

			public bool IsValueEqual(string value) {
				// A null argument matches only a null Value; a non-null argument compares unequal
				// to a null Value.
				return (value == null ? Value == null : value.CompareTo(Value) == 0);
			}

			public bool IsDirty { get; set; }
			public string Value { get; set; }
			public bool Status { get; set; }
		}

		protected const string PROP_ENABLED = "Enabled";

		protected const string VS_COLLAPSED = "Collapsed";
		protected const string VS_VISIBLE = "Visible";
		protected const string VS_HIDDEN = "Hidden";
		protected const string ORIENT_VERT = "Vertical";

		private Dictionary<string, BoundValue> m_Values = null;
		public Localizer Localizer { get; protected set; }

		public abstract void Close();

		/// <summary>
		/// Capacity applies only on first creation; later calls return the existing dictionary.
		/// </summary>
		protected Dictionary<string, BoundValue> CreateDictionary(int capacity) {
			if (m_Values == null)
				m_Values = new Dictionary<string, BoundValue>(capacity);
			return m_Values;
		}

		#region Change notification

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Notification Methods
		protected void FireChangedEvent(string propName) {
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propName));
		}
		#endregion
		#endregion

		#region Property Bindings
		protected void AddValueProperty(string propName, string value) {
			// Re-adding a name replaces its entry and raises no event.
			CreateDictionary(5)[propName] = new BoundValue(value);
		}

		protected void AddStatusProperty(string propName, bool value) {
			CreateDictionary(5)[propName] = new BoundValue(value);
		}

		/// <summary>
		/// Returns the previous value on change, or null when the name is unknown or the value is
		/// equal; a change from null also returns null.
		/// </summary>
		protected string SetValueProperty(string propName, string value) {
			BoundValue boundValue;
			if (m_Values != null && m_Values.TryGetValue(propName, out boundValue) && boundValue.IsValueEqual(value) == false) {
				var old = boundValue.Value;
				boundValue.Value = value;
				// Clears any pending silent change, because the event raised next already
				// announces it.
				boundValue.IsDirty = false;
				FireChangedEvent(propName);
				return old;
			}
			return null;
		}

		protected string SetValuePropertySilent(string propName, string value) {
			BoundValue boundValue;
			if (m_Values != null && m_Values.TryGetValue(propName, out boundValue) && boundValue.IsValueEqual(value) == false) {
				var old = boundValue.Value;
				boundValue.Value = value;
				boundValue.IsDirty = true;
				return old;
			}
			return null;
		}

		protected bool SetStatusProperty(string propName, bool status) {
			BoundValue boundValue;
			if (m_Values != null && m_Values.TryGetValue(propName, out boundValue) && status != boundValue.Status) {
				boundValue.Status = status;
				boundValue.IsDirty = false;
				FireChangedEvent(propName);
				return true;
			}
			return false;
		}

		protected bool SetStatusPropertySilent(string propName, bool status) {
			BoundValue boundValue;
			if (m_Values != null && m_Values.TryGetValue(propName, out boundValue) && status != boundValue.Status) {
				boundValue.Status = status;
				boundValue.IsDirty = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Value strings double as property names. Moving "Mode" from "Small" to "Large" raises
		/// "Mode", "Small" and "Large"; no extra events fire when the old value was null.
		/// </summary>
		protected string SetRadioButtonProperty(string propName, string value) {
			string old = SetValueProperty(propName, value);
			if (PropertyChanged != null && old != null) {
				FireChangedEvent(old);
				FireChangedEvent(value);
			}
			return old;
		}

		protected string GetValueProperty(string propName, string defaultValue) {
			BoundValue boundValue;
			// A registered entry returns its stored Value even when null; defaultValue is used
			// only for unknown names.
			if (m_Values != null && m_Values.TryGetValue(propName, out boundValue))
				return boundValue.Value;
			else
				return defaultValue;
		}

		protected bool GetStatusProperty(string propName, bool defValue = false) {
			BoundValue boundValue;
			if (m_Values != null && m_Values.TryGetValue(propName, out boundValue))
				return boundValue.Status;
			else
				return defValue;
		}

		/// <summary>
		/// "12" yields 12; null or unparsable text such as "abc" yields defaultValue.
		/// </summary>
		protected int GetValuePropertyAsInt(string propName, int defaultValue) {
			BoundValue boundValue;
			if (m_Values != null && m_Values.TryGetValue(propName, out boundValue) && boundValue.Value != null) {
				int iValue = defaultValue;
				if (int.TryParse(boundValue.Value, out iValue))
					return iValue;
			}
			return defaultValue;
		}

		protected bool IsValuePropertySet(string propName, string propValue) {
			BoundValue boundValue;
			return m_Values != null && m_Values.TryGetValue(propName, out boundValue) && boundValue.IsValueEqual(propValue);
		}

		/// <summary>
		/// Raises one event per dirty entry and clears its flag, so a second call raises nothing.
		/// </summary>
		protected void NotifyDirtyProperties() {
			if (m_Values != null) {
				foreach (var kvPair in m_Values) {
					if (kvPair.Value.IsDirty == true) {
						FireChangedEvent(kvPair.Key);
						kvPair.Value.IsDirty = false;
					}
				}
			}
		}
		#endregion

		public virtual void OnLanguageChanged() {
			// Reflects over the public properties of the runtime type, so derived classes' "LOC_"
			// properties are refreshed too.
			foreach (PropertyInfo propInfo in this.GetType().GetProperties()) {
				if (propInfo.Name.StartsWith("LOC_"))
					FireChangedEvent(propInfo.Name);
			}
		}
	}
}
