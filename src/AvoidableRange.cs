using UnityEngine;

namespace ZombDrive {
	/// <summary>
	/// A range described by a start and an end value
	/// </summary>
	[System.Serializable]
	public class AvoidableRange {
		/// <summary>
		/// No order between from and to is enforced here.
		/// </summary>
		public float from;
		public float to;
	}
}
