/*
 * Models a four-coil step motor as a bit pattern plus a tracked angle. Setting CurrentAngle only
 * records a snapped target; Update then moves at most one step per StepTime toward it. StepForward
 * and StepBackward move at once and make the new angle the target. Moves refresh the bits and
 * raise BitStateChanged.
 */
using System;
using System.Timers;

namespace NORTALIA.Control
{
	// step motor
	public class Stepper : IDisposable{
		#region Fields
		private string pName = "";
		private float pMinAngle = 0;
		private float pMaxAngle = 360*2;
		private float pStepAngle = 1f;
		private float pHalfStepAngle = 0.5f;
		private float pCurAngle = 0;
		private float pStepTime = 0.010f;

		/// <summary>
		/// One flag per coil; the constructor switches coil 0 on to match step 0.
		/// </summary>
		private bool[] pBitState = new bool[4];

		private bool pHalfStep = true;

		/// <summary>
		/// Coil index 0 to 3, wrapping; stepHalf means the rotor sits between coil step and the
		/// next, with both on.
		/// </summary>
		private int step = 0;
		private bool stepHalf = false;

		private float wantedAngle = 0f;

		public PxAnim.ValueAnimation anim = new PxAnim.ValueAnimation();
		#endregion

		#region Methods

		public Stepper(){
			pBitState[0] = true;
		}
		public void Dispose(){

		}

		#region Events
		public event System.EventHandler BitStateChanged;
		private void RaiseBitStateChanged(){
			if (BitStateChanged != null){
				BitStateChanged(this, System.EventArgs.Empty);
			}
		}
		#endregion

		private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
			if (pCurAngle < wantedAngle) {
				_StepForward(false);
			}
			else if (pCurAngle > wantedAngle) {
				_StepBackward(false);
			}
		}

		#endregion

		#region Properties
		public string Name {
			get { return pName; }
			set { pName = value; }
		}
		public float MinAngle {
			get { return pMinAngle; }
			set { pMinAngle = value; }
		}
		public float MaxAngle {
			get { return pMaxAngle; }
			set { pMaxAngle = value; }
		}
		public float StepTime {
			get { return pStepTime; }
			set { pStepTime = value; }
		}
		public float StepAngle {
			get { return pStepAngle; }
			set { 
				pStepAngle = value; 
				pHalfStepAngle = pStepAngle*0.5f;
			}
		}
		public float CurrentAngle {
			get { return pCurAngle; }
			set {
				wantedAngle = value;
				// snap the target to a reachable step position
				float ost = wantedAngle % pStepAngle;
				if (pHalfStep)
				    ost = wantedAngle % (pStepAngle * 0.5f);

				wantedAngle -= ost;
			}
		}
		public bool[] BitState {
			get { return pBitState; }
		}
		public bool HalfStep {
			get { return pHalfStep; }
			set { 
				pHalfStep = value;
				// Leaving half-step mode snaps the target to whole steps and, if stopped between
				// coils, drops the angle back half a step so angle and bits match coil step alone.
				if (!pHalfStep) {
					float ost = wantedAngle % pStepAngle;
					wantedAngle -= ost;
					if (stepHalf) {
						stepHalf = false;
						pCurAngle -= pStepAngle * 0.5f;
						UpdateBits();
						RaiseBitStateChanged();
					}
				}
				else {
				}
			}
		}
		
		/// <summary>
		/// Characters follow coil index, so step 3 at a half position reads "1001".
		/// </summary>
		public string GetBitsString() {
			char[] b = new char[] { '0', '0', '0', '0' };
			if (pBitState[0])
				b[0] = '1';
			if (pBitState[1])
				b[1] = '1';
			if (pBitState[2])
				b[2] = '1';
			if (pBitState[3])
				b[3] = '1';
			return new string(b);
		}
		#endregion

		#region Update step
		double lupdTime = 0;

		public void Update(double updTime) {
			// Throttles motion: with StepTime 0.01, calls at 0.004 and 0.009 do nothing, a call at
			// 0.012 moves once and restarts timing from 0.012.
			if (updTime - lupdTime >= pStepTime) {
				lupdTime = updTime;

				float stepNeed = wantedAngle - pCurAngle;
				if (stepNeed >= pStepAngle) { // need step forward
					// In half-step mode, shifting the angle by a half step before stepping makes
					// this branch advance a whole step in one update.
					if (pHalfStep && !stepHalf) {
						stepHalf = true;
						pCurAngle += pHalfStepAngle;
					}
					_StepForward(false);
				}
				else if (stepNeed >= pHalfStepAngle) {
					_StepForward(false);
				}
				else if (stepNeed <= -pStepAngle) {
					// Between coils, or in full-step mode, one backward call reaches the next
					// whole position.
					if (stepHalf || !pHalfStep) {
						_StepBackward(false);
					}
					else {
						// From a full position in half-step mode, two backward calls move one full
						// step; only the second raises the change event.
						_StepBackward(false, false);
						_StepBackward(false);
					}
				}
				else if (stepNeed <= -pHalfStepAngle) {
					_StepBackward(false);
				}
			}
		}

		private void UpdateBits() {
			// update current bits
			pBitState[0] = false;
			pBitState[1] = false;
			pBitState[2] = false;
			pBitState[3] = false;

			// With stepHalf the following coil is also lit, so step 3 wraps to light coils 3 and
			// 0.
			pBitState[step] = true;
			if (stepHalf) {
				int next = step;
				next++;
				if (next == 4)
					next = 0;
				pBitState[next] = true;
			}
		}
		
		#region Step Forward
		public void StepForward() {
			_StepForward(true);
		}

		/// <summary>
		/// In half-step mode each call toggles stepHalf and advances the coil index only when
		/// leaving a half position, so two calls make one full step.
		/// </summary>
		private void _StepForward(bool setWanted) {
			if (pHalfStep) {
				if (stepHalf) {
					step++;
					if (step == 4)
						step = 0;
					stepHalf = false;
				}
				else {
					stepHalf = true;
				}
				pCurAngle += pStepAngle * 0.5f;
			}
			else {
				step++;
				if (step == 4)
					step = 0;
				pCurAngle += pStepAngle;
			}

			// update current bits
			UpdateBits();

			RaiseBitStateChanged();

			// Public calls pass true so the next Update does not drive the motor back to the old
			// target.
			if (setWanted) {
				wantedAngle = pCurAngle;
			}
		}
		#endregion

		#region Step Backward
		public void StepBackward() {
			_StepBackward(true);
		}
		private void _StepBackward(bool setWanted) {
			_StepBackward(setWanted, true);
		}
		/// <summary>
		/// From a whole position in half-step mode this moves the index back and sets stepHalf,
		/// lighting the previous and current coils; raiseChange false lets a caller report only the
		/// final pattern.
		/// </summary>
		private void _StepBackward(bool setWanted, bool raiseChange) {
			if (pHalfStep) {
				if (stepHalf) {
					stepHalf = false;
				}
				else {
					step--;
					if (step == -1)
						step = 3;
					stepHalf = true;
				}
				pCurAngle -= pStepAngle * 0.5f;
			}
			else {
				step--;
				if (step == -1)
					step = 3;
				pCurAngle -= pStepAngle;
			}

			// update current bits
			UpdateBits();

			if (raiseChange) {
				RaiseBitStateChanged();
			}

			if (setWanted) {
				wantedAngle = pCurAngle;
			}
		}
		#endregion
		#endregion
	}
}
