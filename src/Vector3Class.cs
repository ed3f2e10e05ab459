/*
 * Wraps a Vector3 so that ReadVector3 can return null when a line is missing.
 */
using UnityEngine;

namespace MiniLab {
	public class Vector3Class {
		
		public Vector3 v;
		
		public Vector3Class () {
			
		}
	}
}
