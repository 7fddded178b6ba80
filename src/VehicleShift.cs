/*
 * Runs a vehicle's drift-like shift state, driven by UpdateShift on each call. UpdateShift reads
 * input to begin, break or end a shift, either automatically (full steering held) or manually
 * (shift button held while steering). During a shift it rotates the centre-of-mass transform
 * through stages 0–2, lowers wheel side stiffness and turns the visual model, then ramps them back
 * under m_iStiffnessChangeFlag. Time weighted by steering in stage 3 decides the boost tier that
 * EndShift starts and GetShiftLevel reports. ModifyTorque, AdjustShiftSteering and
 * ModifyMaxSteering return adjusted values from the same state, and SetPhyXData loads the tuning.
 */
using System;
using UnityEngine;

	public class VehicleShift{
		/// <summary>
		/// +1 or -1 from BeginShift, 0 after BreakShift; its sign picks the steering formula and
		/// the auto-mode break test.
		/// </summary>
		public float 	m_fShiftDir;
		/// <summary>
		/// Target speed while shifting: BeginShift seeds it, ShiftSpeedAdjust1 moves it, and
		/// ModifyTorque overwrites it with the live velocity.
		/// </summary>
		public float 	m_fInSpeed;
		public float    m_fShiftTime = 0;
		/// <summary>
		/// Seconds of manual boost left; counted down at the end of UpdateShift.
		/// </summary>
		public float    m_fShiftBoost = 0;
		public bool 	m_bShiftMode;
		public bool 	m_bEnableShift = true;
		public bool 	m_bAutoShift = true;
		public btVehicleBase	m_car;
		/// <summary>
		/// Same object as m_car cast to Vehicle; null when it is not one, which skips rotation and
		/// stiffness work.
		/// </summary>
		public Vehicle 	m_vehicle;
		/// <summary>
		/// Found by BeginShift through CarManager; stays null until a matching entry is found.
		/// </summary>
		public Car 		m_carModel;
		
		/// <summary>
		/// Limit on |m_fAccumRotate|: 100 by default, or the third stage angle when a car model is
		/// found.
		/// </summary>
		public float 	m_fRotMaxAng;
		/// <summary>
		/// Signed sum of the degrees applied to the centre-of-mass transform during manual stages
		/// 0–2.
		/// </summary>
		public float 	m_fAccumRotate;
		public float 	m_fRotMaxV;
		/// <summary>
		/// Rotation speed: starts at 1 and grows by the current stage's acceleration, floored at 0,
		/// which stops the rotation.
		/// </summary>
		public float 	m_fRotateV;
		public float 	m_fRotateA;
		public float 	m_fRotateDir;
		
		//script rotate angle[-25 : 25]
		public float 	m_fModelRotAng;
		
		/// <summary>
		/// Index 0 is the small boost tier and index 1 the big one; EndShift uses them and
		/// SetPhyXData sets them.
		/// </summary>
		public float 	m_fShiftBoostMaxSpeed0;
		public float 	m_fShiftBoostMaxSpeed1;
		public float 	m_fShiftBoostTime0;
		public float 	m_fShiftBoostTime1;
		/// <summary>
		/// Stages 0–2 are scripted rotation in manual mode; 3 is the held slide, where boost time
		/// accrues. Auto mode goes straight to 3.
		/// </summary>
		private int		m_iCurStage = 0;
		
		/// <summary>
		/// Four entries, indexed by chassis wheel; indices 0 and 1 get the front limit in the entry
		/// ramp.
		/// </summary>
		public float[] 	m_fWheelsStiffness = {1.0f, 1.0f, 1.0f, 1.0f};
		public float 	m_fModelRotMaxAng = 25.0f;
		public float 	m_fModelRotV = 20.0f;
		/// <summary>
		/// Per-stage rotation accelerations and angle thresholds, copied from the car model in
		/// BeginShift.
		/// </summary>
		private float[] m_fRotAcc = new float[3];
		private float[] m_fRotAng = new float[3];
		
		/// <summary>
		/// Target speed and approach rates that ShiftSpeedAdjust1 and ModifyTorque use while
		/// m_iCurStage &lt; 3.
		/// </summary>
		public float 	m_fP1BaseSpeed = 26.0f;
		public float 	m_fP1DownAcc = 4.0f;
		public float 	m_fP1UpAcc = 10.0f;
		/// <summary>
		/// Thresholds on m_fShiftEffectTime for the small and big boost tiers.
		/// </summary>
		public float    m_fShiftBoostSmallTime = 0;
		public float    m_fShiftBoostBigTime = 0;
		public float 	m_fCarMaxSpeed = 30.0f;
		public float 	m_fCarMaxSpeedAuto = 30.0f;
		public float	m_fShiftAutoMotorScale = 1.0f;
		public float 	m_fStiffnessFactor = 1.0f;
		/// <summary>
		/// Auto mode begins after steering magnitude stays above 0.95 for more than 0.5 s. It
		/// breaks once steering falls below 0.3 toward the shift side.
		/// </summary>
		public float 	m_fAutoShiftBeginTime = 0.5f;
		public float 	m_fAutoShiftMinSteer = 0.95f;
		public float 	m_fAutoShiftBreakSteer = 0.3f;
		/// <summary>
		/// Grows only in stage 3, at a rate weighted by steering; BeginShift resets it.
		/// </summary>
		float 			m_fShiftEffectTime = 0.0f;
		float 			m_fAutoShiftHoldTime = 0.0f;
		private float 	m_fTorqueScale = 1.0f;
		/// <summary>
		/// Manual re-arm gate. EndShift and BreakShift clear it, and only releasing the button
		/// outside a shift sets it, so each manual shift needs a fresh press.
		/// </summary>
		public bool 	m_bShiftCD = true;
		private int 	m_iPerformanceLevel = 1;
		
		/// <summary>
		/// Per-second ramp rates. Entry raises stiffness from 0.025 toward StiffnessMin. Recovery
		/// raises it toward 1.0, so 0.025 reaches 1.0 in about 0.49 s.
		/// </summary>
		public const float StiffnessDownSpeed	 = 0.18f;
		public const float StiffnessUpSpeed		 = 2.0f;
		public const float StiffnessMax		 	 = 1.0f;
		public const float StiffnessMin		 	 = 0.1f;
		public const float StiffnessMinFront	 = 0.1f;
		/// <summary>
		/// A shift needs speed above 15 to start and breaks at or below 7. Manual mode needs
		/// steering magnitude above 0.25.
		/// </summary>
		public const float MinShiftSpeed		 = 15.0f;
		public const float MinShiftSteer		 = 0.25f;
		public const float ShiftBreakSpeed		 = 7.0f;
		public const float MinAngleStopP1		 = 0.25f;
		/// <summary>
		/// Carve a "dot" window and a "gap" window before each boost threshold in GetShiftLevel.
		/// </summary>
		const float m_fEffectDotPeriod			 = 0.5f;
		const float m_fEffectGapPeriod			 = 0.2f;
		/// <summary>
		/// Weight range for effect time. With dir +1, steering +1 gives weight 1.7, steering 0
		/// gives 1.0 and steering -1 gives 0.3.
		/// </summary>
		const float m_fMinBoostAccum			 = 0.3f;
		const float m_fMaxBoostAccum			 = 1.7f;
		
		/// <summary>
		/// SetPhyXData sets Range to half the min–max span, so Min + Range*2 equals the configured
		/// maximum steer.
		/// </summary>
		public float AdjustSteerRange			= 2.40f;
		public float AdjustSteerMin				= 0.20f;
		public float AutoAdjustSteerRange		= 2.40f;
		public float AutoAdjustSteerMin			= 0.20f;
		
		/// <summary>
		/// m_carModel is left null here; BeginShift looks it up.
		/// </summary>
		public VehicleShift(btVehicleBase car){
			m_car = car;
			m_vehicle = car as Vehicle;
		}
		
		public bool IsShiftMode(){
			return m_bShiftMode;
		}
		
		public float GetTorqueScale(){
			return m_fTorqueScale;
		}
		
		/// <summary>
		/// Maps effect time to a level. -1 means not shifting or inside a gap, 0 is before the
		/// first window, 1 and 3 are the dots before the small and big thresholds, 2 is small
		/// reached and 4 is big reached. With small=2 and big=4, effect 1.5 gives 1, 1.9 gives -1
		/// and 2.5 gives 2. Returning 2 or 4 also plays the fire sound on that call.
		/// </summary>
		public int GetShiftLevel(){
			if(m_bShiftMode){
				if(m_bAutoShift){
					return 0;
				} else {
					if(m_fShiftEffectTime <= 0.01f) return 0;
					if(m_fShiftEffectTime < m_fShiftBoostSmallTime - m_fEffectDotPeriod - m_fEffectGapPeriod) return 0;
					if(m_fShiftEffectTime < m_fShiftBoostSmallTime - m_fEffectGapPeriod) return 1;
					if(m_fShiftEffectTime < m_fShiftBoostSmallTime) return -1;
					if(m_fShiftEffectTime < m_fShiftBoostBigTime - m_fEffectDotPeriod - m_fEffectGapPeriod){
						if(m_iPerformanceLevel > 0) m_kSound.PlayShiftSmallFire();
						return 2;
					}
					if(m_fShiftEffectTime < m_fShiftBoostBigTime - m_fEffectGapPeriod) return 3;
					if(m_fShiftEffectTime < m_fShiftBoostBigTime) return -1;
					if(m_iPerformanceLevel > 0) m_kSound.PlayShiftBigFire();
					return 4;
				}
			} else {
				return -1;
			}
			
		}
		
		/// <summary>
		/// Switching modes mid-shift cancels through BreakShift, so no boost is granted.
		/// </summary>
		public void ChangeAutoShift(bool bAuto){
			if(m_bAutoShift != bAuto){
				m_bAutoShift = bAuto;
				if(m_bShiftMode){
					BreakShift();
				}
			}
		}
		
		/// <summary>
		/// A dir of 0 leaves the previous direction and the stiffness flag unchanged.
		/// </summary>
		public void BeginShift(int dir){
			if(dir > 0){
				m_iStiffnessChangeFlag = -1;
				m_fShiftDir = 1.0f;
				m_fRotateDir = 1.0f;
			} else if(dir < 0){
				m_iStiffnessChangeFlag = -1;
				m_fShiftDir = -1.0f;
				m_fRotateDir = -1.0f;
			}
			m_bShiftMode = true;
			m_kSound.Reset();
			m_kSound.PlayShiftNormal();
			// Outside boost, velocity is cut to 70% along its current heading; 20 becomes 14.
			float curspeed = m_car.GetVelocity();
			m_fInSpeed = curspeed*0.7f;
			if(!m_car.GetBoostMode()){
				Vector3 vLin = m_car.GetVecGlobal();
				vLin.Normalize();
				m_car.SetVecGlobal(m_fInSpeed * vLin);
			}
			m_fRotateV = 1.0f;
			m_iCurStage = 0;
			// Zeroing angular velocity leaves the scripted RotateAround as the only turn.
			m_car.SetAngularVec(Vector3.zero);
			m_fRotMaxAng = 100.0f;
			m_fShiftTime = 0.0f;
			m_fShiftEffectTime = 0.0f;
			// The wheels receive this value through the entry ramp in UpdateShift.
			for(int i = 0; i < 4; i++){
				m_fWheelsStiffness[i] = 0.025f;
			}
			// Linear search for the entry whose vehicle is m_car; with no match, any earlier
			// m_carModel is kept.
			for(int i=0; i<TSingleton<CarManager>.Instance.GetCarCount(); i++)
			{
				if(m_car == TSingleton<CarManager>.Instance.GetCarByIndex(i).vehicle)
				{		
					m_carModel = TSingleton<CarManager>.Instance.GetCarByIndex(i);
					break;
				}
			}
			if(m_carModel != null){
				m_fRotateV = 1;
				m_fRotAcc[0] = m_carModel._RotateAcc0;
				m_fRotAcc[1] = m_carModel._RotateAcc1;
				m_fRotAcc[2] = m_carModel._RotateAcc2;
				m_fRotAng[0] = m_carModel._RotateAng0;
				m_fRotAng[1] = m_carModel._RotateAng1;
				m_fRotAng[2] = m_carModel._RotateAng2;
				m_fRotMaxAng = m_fRotAng[2];
				// With a model, the target speed is the full speed, even though velocity was
				// already cut to 70% above.
				m_fInSpeed = curspeed;
				m_fP1BaseSpeed = m_carModel._P1Speed;
				m_fP1DownAcc = m_carModel._P1DownAcc;
				m_fP1UpAcc = m_carModel._P1UpAcc;
				m_carModel._XShiftTotalTime = 0f;
				m_carModel._XShiftRecoverTime = 0f;
			}
			// Auto mode skips the rotation stages and restarts the steering blend used by
			// ModifyMaxSteering.
			if(m_bAutoShift){
				m_iCurStage = 3;
				m_fAutoShiftHoldTime = 0;
				StiffnessChange = 0;
			}
		}
		
		/// <summary>
		/// Returns true when a shift must not start. That happens when grounded on forest or water
		/// (except in the Init state), when the car state has forest, water or jump set, or when
		/// the Vehicle has no ground friction.
		/// </summary>
		bool CheckShiftCondition(){
			if(m_car.GroundedType != ENMTERRAIN_TYPE.ETT_FOREST && m_car.GroundedType != ENMTERRAIN_TYPE.ETT_WATER){
				if((m_carModel.CarState & (uint)ENMCARSTATUS.ECS_FOREST)!=0){
					return true;
				}
				
				if((m_carModel.CarState & (uint)ENMCARSTATUS.ECS_WATER)!=0){
					return true;
				}
				
				if((m_carModel.CarState & (uint)ENMCARSTATUS.ECS_JUMP)!=0){
					return true;
				}
				if(m_vehicle != null){
					if(!m_vehicle.bGroundFriction){
						return true;
					}
				}
				return false;
			} else {
				if(m_car.m_state == btVehicleBase.VehicleState.VEHICLE_STATE_Init) return false;
				return true;
			}
		}
		
		/// <summary>
		/// Ends a manual shift with a boost tier. Effect above big gives tier 1, above small gives
		/// tier 0, else no boost; with small=2 and big=4, effect 3 gives tier 0. Ground friction
		/// stays off until the boost countdown in UpdateShift ends.
		/// </summary>
		public void EndShift(){
			m_iStiffnessChangeFlag = 1;
			StiffnessRecover = 0.0f;
			m_bShiftMode = false;
			m_bShiftCD = false;
			
			m_fRotMaxAng = 0;
			m_fAccumRotate = 0;
			m_fRotMaxV = 0;
			m_fRotateV = 0;
			m_fRotateA = 0;
			if(m_fShiftEffectTime > m_fShiftBoostBigTime){
				m_fShiftBoost = m_fShiftBoostTime1;
				m_carModel.EnableGroundFriction(false);
				m_carModel.StartBoost(m_fShiftBoostTime1, m_fShiftBoostMaxSpeed1);
			} else if(m_fShiftEffectTime > m_fShiftBoostSmallTime){
				m_fShiftBoost = m_fShiftBoostTime0;
				m_carModel.EnableGroundFriction(false);
				m_carModel.StartBoost(m_fShiftBoostTime0, m_fShiftBoostMaxSpeed0);
			}
			m_fShiftTime = 0;
		}
		
		public void ShiftSpeedAdjust2(){
		}
		
		/// <summary>
		/// Moves m_fInSpeed by Time.deltaTime and applies it as velocity along the current heading.
		/// Handbrake or coasting loses 20/s down to 1, and accelerating gains 5/s up to
		/// m_fCarMaxSpeed.
		/// </summary>
		public void ShiftSpeedAdjust1(){			
			if(m_bAutoShift){
				if(InputManager.Instance.CheckHandbrake()){
					m_fInSpeed -= Time.deltaTime * 20.0f;
					if(m_fInSpeed < 1.0f){
						m_fInSpeed = 1.0f;
					}
				} else if(InputManager.Instance.IsAccelerate()){
					m_fInSpeed += Time.deltaTime * 5.0f;
					if(m_fInSpeed>m_fCarMaxSpeed){
						m_fInSpeed = m_fCarMaxSpeed;
					}
				} else {
					m_fInSpeed -= Time.deltaTime * 20.0f;
					if(m_fInSpeed < 1.0f){
						m_fInSpeed = 1.0f;
					}
				}
			} else {
				if(InputManager.Instance.CheckHandbrake()){
					m_fInSpeed -= Time.deltaTime * 20.0f;
					if(m_fInSpeed < 1.0f){
						m_fInSpeed = 1.0f;
					}
				} else if(InputManager.Instance.IsAccelerate() && m_iCurStage == 3){
					m_fInSpeed += Time.deltaTime * 5.0f;
					if(m_fInSpeed>m_fCarMaxSpeed){
						m_fInSpeed = m_fCarMaxSpeed;
					}
				} else if(InputManager.Instance.IsAccelerate() && m_iCurStage < 3 ){
					if(m_fInSpeed > m_fP1BaseSpeed){
						m_fInSpeed -= Time.deltaTime*m_fP1DownAcc;
						if(m_fInSpeed <= m_fP1BaseSpeed){
							m_fInSpeed = m_fP1BaseSpeed;
						}
					} else if(m_fInSpeed < m_fP1BaseSpeed){
						m_fInSpeed += Time.deltaTime*m_fP1UpAcc;
						if(m_fInSpeed >= m_fP1BaseSpeed){
							m_fInSpeed = m_fP1BaseSpeed;
						}
					}
				} else{
					m_fInSpeed -= Time.deltaTime * 20.0f;
					if(m_fInSpeed < 1.0f){
						m_fInSpeed = 1.0f;
					}
				}
			}
			Vector3 v = m_car.GetVecGlobal();
			// Unity normalizes a near-zero vector to zero, so a stopped car stays stopped.
			v.Normalize();
			m_car.SetVecGlobal(m_fInSpeed * v);
		}
		
		/// <summary>
		/// Cancels without boost and clears the direction; unlike BeginShift, it leaves
		/// m_fShiftEffectTime and m_iCurStage as they are.
		/// </summary>
		public void BreakShift(){
			m_iStiffnessChangeFlag = 1;
			StiffnessRecover = 0.0f;
			m_bShiftMode = false;
			m_fShiftDir = 0;
			m_bShiftCD = false;
			m_fRotMaxAng = 0;
			m_fAccumRotate = 0;
			m_fRotMaxV = 0;
			m_fRotateV = 0;
			m_fRotateA = 0;
			m_fShiftTime = 0;
		}
		
		public void ResetSpeed(){
			Vector3 v = m_car.GetVecGlobal();
			float speed = v.magnitude;
			// Keeps speed magnitude but points the velocity along the car's forward axis.
			m_car.SetVecGlobal(m_car.GetForwardGlobal()*speed);
		}
		
		public void UpdateShift(){
			if(!m_bEnableShift) return;
		    // NORMAL and DAXIA select auto, CHILD and MASTER select manual, and other types keep
		    // the mode; curType starts at NORMAL, so only a change triggers this.
		    CONTROL_TYPE cur = InputManager.Instance.LoadControlType();
			if(cur !=  curType) {
				curType = cur;
				if(curType == CONTROL_TYPE.CONTROLTYPE_NORMAL
				   || curType == CONTROL_TYPE.CONTROLTYPE_DAXIA)
				{
					ChangeAutoShift(true);
				}else if(curType == CONTROL_TYPE.CONTROLTYPE_CHILD
						 || curType == CONTROL_TYPE.CONTROLTYPE_MASTER)
				{
					ChangeAutoShift(false);
				}
	
			}
			if(m_bAutoShift){
				// Starts only when not shifting, above MinShiftSpeed and not blocked by
				// CheckShiftCondition.
				if(!(m_bShiftMode || m_car.GetVelocity() <= MinShiftSpeed || CheckShiftCondition())){
					if(InputManager.Instance.CurrentSteering > m_fAutoShiftMinSteer){
						m_fAutoShiftHoldTime += Time.deltaTime;
						if(m_fAutoShiftHoldTime > m_fAutoShiftBeginTime){
							BeginShift(1);
						}
					} else if(InputManager.Instance.CurrentSteering < -m_fAutoShiftMinSteer){
						m_fAutoShiftHoldTime += Time.deltaTime;
						if(m_fAutoShiftHoldTime > m_fAutoShiftBeginTime){
							BeginShift(-1);
						}
					} else {
						// Steering below the threshold resets the hold, so it must be continuous.
						m_fAutoShiftHoldTime = 0;
					}
				}
	
				if(m_bShiftMode){
					if(m_fShiftDir > 0 && InputManager.Instance.CurrentSteering < m_fAutoShiftBreakSteer){
						BreakShift();
					}
					if(m_fShiftDir < 0 && InputManager.Instance.CurrentSteering > -m_fAutoShiftBreakSteer){
						BreakShift();
					}
					// Several BreakShift calls in one frame only repeat the same resets.
					if(m_car.GetVelocity() <= ShiftBreakSpeed){
						BreakShift();
					}
				}
			} else {
				if(InputManager.Instance.CheckShift()){
					// Besides the auto checks, manual start also needs m_bShiftCD set.
					if(!(m_bShiftMode || m_car.GetVelocity() <= MinShiftSpeed || !m_bShiftCD || CheckShiftCondition())){
						if(InputManager.Instance.CurrentSteering > MinShiftSteer){
							BeginShift(1);
						} else if(InputManager.Instance.CurrentSteering < -MinShiftSteer){
							BeginShift(-1);
						}
					}
					if(m_car.GetVelocity() < ShiftBreakSpeed && m_bShiftMode){
						BreakShift();
					}
				} else {
					// Releasing the button ends a shift with boost, or re-arms m_bShiftCD when not
					// shifting.
					if(m_bShiftMode){
						EndShift();
					} else {
						m_bShiftCD = true;
					}
				}
			}
			if(m_bShiftMode){
				if(m_bAutoShift){
				} else {					
					// Scripted rotation runs only in manual mode, with a Vehicle, during stages
					// 0–2.
					if(m_fRotateV >= 0){
						Vehicle v = m_vehicle;
						if(v != null && m_iCurStage <= 2){
							if(Mathf.Abs(m_fAccumRotate) < m_fRotMaxAng){
								float dV = m_fRotateDir * Time.deltaTime * m_fRotateV;
								// Turns the centre-of-mass transform by dV degrees around the
								// chassis front-mid point about its up axis.
								m_car.m_CenterofMassTransform.RotateAround(v.chassis.vFrontMid, v.chassis.GetUpGlobal(), dV);
								m_fAccumRotate += dV;
							}
							
							m_fRotateV += Time.deltaTime * m_fRotAcc[m_iCurStage];
							if(m_fRotateV < 0){
								m_fRotateV = 0;
							}
							// Advances once |accum| passes the stage's angle; with angles 10, 20,
							// 30, an accum of 12 moves stage 0 to 1, and passing 30 in stage 2
							// ends rotation.
							if(m_iCurStage <= 2 && Mathf.Abs(m_fAccumRotate) > m_fRotAng[m_iCurStage]){
								m_iCurStage++;
							}
							// Counter-steering past -0.1 after a quarter of the maximum angle
							// jumps straight to stage 3.
							if(Mathf.Abs(m_fAccumRotate)/m_fRotMaxAng > MinAngleStopP1 && InputManager.Instance.CurrentSteering*m_fRotateDir < -0.1f){
								m_iCurStage = 3;
							}
							m_carModel._XShiftTotalTime += Time.deltaTime;
						}
					}
				}
				
				m_fShiftTime += Time.deltaTime;
				if(m_iCurStage == 3){
					float add = Mathf.Abs(m_fShiftDir + InputManager.Instance.CurrentSteering) * 0.5f;
					add = Mathf.Lerp(m_fMinBoostAccum, m_fMaxBoostAccum, add);
					m_fShiftEffectTime += Time.deltaTime * add;
				}
			}
			// Recovery: manual mode raises each wheel toward 1.0, and auto counts all wheels as
			// done. The model yaw returns to 0 at three times the entry rate.
			if(m_iStiffnessChangeFlag > 0){
				Vehicle v = m_vehicle;
				if(v != null){
					int count = 0;
					NxWheel[] w = v.chassis.Nxwheels;
					if(m_bAutoShift){
						count = w.Length;
					} else {
												
						for(int i = 0; i < w.Length; i++){
							NxWheel wheel = w[i];
							float f = m_fWheelsStiffness[i];
							f += StiffnessUpSpeed*Time.deltaTime;
							if(f > StiffnessMax){
								f = StiffnessMax;
								count++;
							}
							m_fWheelsStiffness[i] = f;
							wheel.AdjustSideStiffness(f);
						}
					}
					bool mf = false;
					if(null != m_carModel.m_AnimCar){
						if(Mathf.Abs(m_fModelRotAng) != 0){
							float d = Time.deltaTime * 3.0f * m_fModelRotV * -Mathf.Sign(m_fModelRotAng);
							// If the step would overshoot zero, the local yaw is snapped to
							// exactly 0.
							if(Mathf.Abs(d) > Mathf.Abs(m_fModelRotAng)){
								d = -m_fModelRotAng;
								m_fModelRotAng = 0.0f;
								Vector3 ea = m_carModel.m_AnimCar.transform.localEulerAngles;
								ea.y = 0;
								m_carModel.m_AnimCar.transform.localEulerAngles = ea;
							} else {
								m_fModelRotAng += d;
								m_carModel.m_AnimCar.transform.RotateAroundLocal(Vector3.up, d * Mathf.Deg2Rad);
							}
						} else {
							mf = true;
						}
					} else {
						mf = true;
					}
					if(count == w.Length && mf){
						m_iStiffnessChangeFlag = 0;
					}
				}
			} else if(m_iStiffnessChangeFlag < 0){
				Vehicle v = m_vehicle;
				if(v != null){
					int count = 0;
					NxWheel[] w = v.chassis.Nxwheels;
					if(m_bAutoShift){
						count = w.Length;
					} else {
						for(int i = 0; i < w.Length; i++){
							NxWheel wheel = w[i];
							if(m_iCurStage <= 2){
								wheel.AdjustSideStiffness(0.025f);
								m_fWheelsStiffness[i] = 0.025f;
							} else {
								float f = m_fWheelsStiffness[i];
								f += StiffnessDownSpeed * m_fStiffnessFactor * Time.deltaTime;
								if(i == 0 || i == 1){
									if(f > StiffnessMinFront){
										f = StiffnessMinFront;
										count++;
									}
								} else {
									if(f > StiffnessMin){
										f = StiffnessMin;
										count++;
									}
								}
								
								m_fWheelsStiffness[i] = f;
								wheel.AdjustSideStiffness(f);
							}
							
							
						}
					}
					bool mf = false;
					if(null != m_carModel.m_AnimCar){
						if(Mathf.Abs(m_fModelRotAng) < m_fModelRotMaxAng){
							if(m_bAutoShift || m_iCurStage >= 2){
								float d = m_fRotateDir * Time.deltaTime * m_fModelRotV;
								m_fModelRotAng += d;
								if(Mathf.Abs(m_fModelRotAng) >= m_fModelRotMaxAng){
									// Trims the overshoot so the total turn equals exactly the
									// maximum.
									d -= m_fRotateDir * (Mathf.Abs(m_fModelRotAng) - m_fModelRotMaxAng);
									m_fModelRotAng = m_fRotateDir * m_fModelRotMaxAng;
								}
								m_carModel.m_AnimCar.transform.RotateAroundLocal(Vector3.up, d * Mathf.Deg2Rad);
							} else {
								mf = true;
							}
						} else {
							mf = true;
						}
					} else {
						mf = true;
					}
					// A flag of 0 stops both ramps; it is reached only when every wheel is settled
					// and the model yaw is done.
					if(count == w.Length && mf){
						m_iStiffnessChangeFlag = 0;
					}
					if(count != w.Length){
						m_carModel._XShiftRecoverTime += Time.deltaTime;
					}
				}
			}
			
			if(m_bAutoShift){
			} else {
				// On expiry of the manual boost, the boost is stopped, the camera scale is
				// restored and ground friction is re-enabled.
				if(m_fShiftBoost > 0){
					m_fShiftBoost -= Time.deltaTime;
					FollowCamera.Instance.ShiftScaleAdjust(true,0.75f);
					if(m_fShiftBoost <= 0){
						m_carModel.StopBoost();
						m_fShiftBoost = 0;
						FollowCamera.Instance.ShiftScaleAdjust(false,0.75f);
						m_carModel.EnableGroundFriction(true);
					}
					
				}
			}
		}
		
		/// <summary>
		/// Maps steering input to a wheel angle. With dir +1, Range 2.4 and Min 0.2, an fSteer of 0
		/// gives 2.6, 0.5 gives 5.0 and -0.5 gives 0.2. Auto mode caps the result at fAngle.
		/// </summary>
		public float AdjustShiftSteering(float fSteer, float fAngle){
			float r = fAngle;
			if(m_bAutoShift){
				if(m_fShiftDir > 0){
					r = (Mathf.Abs(Mathf.Clamp(fSteer * 2, -1.0f, 1.0f) + 1)  * AutoAdjustSteerRange + AutoAdjustSteerMin);
					if(r > fAngle){
						r = fAngle;
					}
				} else if(m_fShiftDir < 0){
					r = (-Mathf.Abs(Mathf.Clamp(fSteer * 2, -1.0f, 1.0f) - 1)  * AutoAdjustSteerRange - AutoAdjustSteerMin);
					if(r < fAngle){
						r = fAngle;
					}
				}
			} else {
				if(m_fShiftDir > 0){
					r = (Mathf.Abs(Mathf.Clamp(fSteer * 2, -1.0f, 1.0f) + 1)  * AdjustSteerRange + AdjustSteerMin);
				} else if(m_fShiftDir < 0){
					r = (-Mathf.Abs(Mathf.Clamp(fSteer * 2, -1.0f, 1.0f) - 1)  * AdjustSteerRange - AdjustSteerMin);
				}
				// Manual stages 0–2 zero the steering, because the rotation is scripted.
				if(m_iCurStage <= 2){
					r = 0;
				}
			}
			
			return r;
		}
		
		/// <summary>
		/// Auto mode needs it for the whole shift; manual mode needs it only during recovery.
		/// </summary>
		public bool RequireModifyMaxSteering(){
			if(m_bAutoShift){
				return m_bShiftMode;
			} else {
				return m_iStiffnessChangeFlag > 0;
			}
		}
		
		
		/// <summary>
		/// Timers clamped to 0.5 s that drive ModifyMaxSteering's blends; EndShift and BreakShift
		/// reset StiffnessRecover, and auto BeginShift resets StiffnessChange.
		/// </summary>
		private float StiffnessRecover = 0.0f;
		private float StiffnessChange  = 0.0f;
		public int m_iStiffnessChangeFlag = 0;
		private CONTROL_TYPE curType = CONTROL_TYPE.CONTROLTYPE_NORMAL;
		private VehicleShiftSound m_kSound = new VehicleShiftSound();
		/// <summary>
		/// Range*2 + Min is the configured maximum shift steer; max 5.0 and min 0.2 give Range 2.4
		/// and 5.0 back. Entry blends fSteer toward it over 0.5 s, and recovery blends it back to
		/// fSteer.
		/// </summary>
		public float ModifyMaxSteering(float fSteer){
			if(m_bAutoShift){
				if(m_bShiftMode){
					if(m_iStiffnessChangeFlag > 0){
						float fOld = AutoAdjustSteerRange * 2  + AutoAdjustSteerMin;
						StiffnessRecover += Time.deltaTime;
						if (StiffnessRecover >= 0.5f){ StiffnessRecover = 0.5f;}
						float fNew = Mathf.Lerp(fOld, fSteer, StiffnessRecover / 0.5f);
						return fNew;
					} else if(m_iStiffnessChangeFlag < 0){
						float fOld = AutoAdjustSteerRange * 2 + AutoAdjustSteerMin;
						StiffnessChange += Time.deltaTime;
						if (StiffnessChange >= 0.5f){ StiffnessChange = 0.5f;}
						float fNew = Mathf.Lerp(fSteer, fOld, StiffnessChange / 0.5f);
						return fNew;
					} else {
						return AutoAdjustSteerRange * 2  + AutoAdjustSteerMin;
					}
				} else {
					return fSteer;
				}
			} else {
				if(m_iStiffnessChangeFlag > 0){
					float fOld = AdjustSteerRange * 2  + AdjustSteerMin;
					StiffnessRecover += Time.deltaTime;
					if (StiffnessRecover >= 0.5f){ StiffnessRecover = 0.5f;}
					float fNew = Mathf.Lerp(fOld, fSteer, StiffnessRecover / 0.5f);
					return fNew;
				} else {
					return fSteer;
				}
			}
		}
		
		/// <summary>
		/// With a car model, stage and P1 values are written into it and reach the fields at the
		/// next BeginShift; without one, they go straight to the fields.
		/// </summary>
		public void SetPhyXData(VehicleData phydata){
			AdjustSteerMin = phydata.fShiftMinSteer;
			AdjustSteerRange = (phydata.fShiftMaxSteer - phydata.fShiftMinSteer) * 0.5f;
			
			AutoAdjustSteerMin = phydata.fShiftMinSteer;
			AutoAdjustSteerRange = (phydata.fShiftAutoMaxSteer - phydata.fShiftMinSteer)*0.5f;
			
			if(m_carModel != null){
				m_carModel._P1Speed = phydata.fShiftP1Speed;
				m_carModel._P1DownAcc = phydata.fShiftP1DownAcc;
				m_carModel._P1UpAcc = phydata.fShiftP1UpAcc;
				
				m_carModel._RotateAng0 = phydata.fShiftAng0;
				m_carModel._RotateAng1 = phydata.fShiftAng1;
				m_carModel._RotateAng2 = phydata.fShiftAng2;
				
				m_carModel._RotateAcc0 = phydata.fShiftAcc0;
				m_carModel._RotateAcc1 = phydata.fShiftAcc1;
				m_carModel._RotateAcc2 = phydata.fShiftAcc2;
			} else {
				m_fP1BaseSpeed = phydata.fShiftP1Speed;
				m_fP1DownAcc = phydata.fShiftP1DownAcc;
				m_fP1UpAcc = phydata.fShiftP1UpAcc;			

				m_fRotAcc[0] = phydata.fShiftAcc0;
				m_fRotAcc[1] = phydata.fShiftAcc1;
				m_fRotAcc[2] = phydata.fShiftAcc2;
				
				m_fRotAng[0] = phydata.fShiftAng0;
				m_fRotAng[1] = phydata.fShiftAng1;
				m_fRotAng[2] = phydata.fShiftAng2;
			}
			m_fShiftBoostMaxSpeed0 = phydata.fShiftBoostSpeed0;
			m_fShiftBoostMaxSpeed1 = phydata.fShiftBoostSpeed1;
			
			m_fShiftBoostTime0 = phydata.fShiftBoostTime0;
			m_fShiftBoostTime1 = phydata.fShiftBoostTime1;
			
			m_fShiftBoostSmallTime = phydata.fShiftBoostSmallTime;
			m_fShiftBoostBigTime = phydata.fShiftBoostBigTime;
			
			m_fCarMaxSpeed = phydata.fShiftMaxSpeed;
			m_fCarMaxSpeedAuto = phydata.fShiftAutoMaxSpeed;
			
			m_fShiftAutoMotorScale = phydata.fShiftAutoMotorScale;
			
			m_fStiffnessFactor = phydata.fShiftStiffnessFactor;
		}
		
		/// <summary>
		/// Has a ±0.25 dead band around the target. Below it, push is 2500*acc*min(diff*0.75, 1),
		/// saturating at a diff of about 1.33. At target 30 and speed 29, the push is friction*0.1
		/// + 1875*upAcc, and the larger of that and motortorque is used.
		/// </summary>
		private float CalculateTorque(float speed, float motortorque, float friction, float upAcc, float downAcc){
			if(m_fInSpeed < speed - 0.25f){
				return Mathf.Max(motortorque, friction*0.1f + 2500*upAcc*Mathf.Min((speed-m_fInSpeed)*0.75f, 1.0f));
			} else if(m_fInSpeed > speed + 0.25){
				return Mathf.Min(motortorque, friction*0.1f - 2500*downAcc*Mathf.Min((m_fInSpeed-speed)*0.75f, 1.0f));
			} else {
				return friction*0.1f;
			}
		}
		
		public float ModifyTorque(float motortorque, float friction){
			// Replaces the target with the live speed, so ShiftSpeedAdjust1's value only lasts
			// until this call.
			m_fInSpeed = m_car.GetVelocity();
			if(m_car.GetBoostMode()){
				return motortorque;
			}
			
			float fScale = 1.0f;
			// Torque rates are halved while the car's limit speed equals its slow speed.
			if(m_car.fLimitSpeed == m_carModel.SlowSpeed){
				fScale = 0.5f;
			}
			
			if(m_bAutoShift){
				fScale *= m_fShiftAutoMotorScale;
			}
			
			if(m_bAutoShift){
				return CalculateTorque(m_fCarMaxSpeedAuto, motortorque, friction, 1.0f*fScale, 1.0f*fScale);
			} else if(m_iCurStage == 3){
				return CalculateTorque(m_fCarMaxSpeed, motortorque, friction, 1.0f*fScale, 1.0f*fScale);
			} else if(m_iCurStage < 3){
				return CalculateTorque(m_fP1BaseSpeed, motortorque, friction, m_fP1UpAcc*fScale, m_fP1DownAcc*fScale);
			} else {
				return motortorque;
			}
		}
	}
