/*
 * Typed Stepper list built on CollectionBase: each member forwards to the inner List, casting on
 * read, and the owning Device is kept from construction.
 */
using System;
using System.Collections;

namespace NORTALIA.Control
{
	public class StepperCollection : CollectionBase{
		private Device device;

		public StepperCollection(Device dev) {
            device = dev;
		}

		public Stepper this[int index]{
			get { return (Stepper)List[index]; }
			set { List[index] = value; }
		}
		public int Add(Stepper value){
			return List.Add(value);
		}
		public int IndexOf(Stepper value){
			return List.IndexOf(value);
		}
		public void Insert(int index, Stepper value){
			List.Insert(index, value);
		}
		public void Remove(Stepper value){
			List.Remove(value);
		}
		public bool Contains(Stepper value) {
			return(List.Contains(value));
		}
	}
}
