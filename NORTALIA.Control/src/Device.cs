/*
 * Owns a set of steppers: Update hands one time value to each stepper, and Dispose removes them
 * from the front, disposing each after removal.
 */
using System;

namespace NORTALIA.Control
{
	// stepper control device
	public class Device{
		// steppers
		private StepperCollection steppers;
		private string pName = "";

		#region Devices Methods

		public Device(){
			steppers = new StepperCollection(this);
		}
   		public void Dispose(){
			while(steppers.Count>0){
				Stepper s = steppers[0];
				steppers.RemoveAt(0);
				s.Dispose();
			}
 		}

		#endregion

		#region Properties

		public StepperCollection Steppers {
			get { return steppers; }
		}
		#endregion

		#region Methods

		// Update
		public void Update(double updTime){
			// If the collection changes mid-loop the enumerator throws; the remaining steppers
			// skip this round and can move on a later call.
			try{
				foreach (Stepper s in steppers) {
					s.Update(updTime);
				}
			}
			catch (InvalidOperationException) {
				// its ok but try later
			}
		}

		#endregion

	}
}
