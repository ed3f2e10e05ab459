/*
 * Wraps a Color in a class so that a read which fails part-way can return null.
 */
using UnityEngine;

namespace MiniLab {
	public class ColorClass {
		
		public Color c;
		
		public ColorClass () {
			
		}
	}
}
