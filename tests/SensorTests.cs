using nuitrack;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The VicoVR sensor mode, the sensor played by the test.</summary>
    public class SensorTests : World
    {
        [Fact]
        public void TheSensorRigWaitsForTheTPoseThenTheSkeletonDrivesHeadHandsAndController()
        {
            // Set before Behind so the start picks the sensor rig.
            NuitrackLoader.initState = NuitrackInitState.INIT_OK;
            Behind();
            Load("Menu");
            var activator = GameObject.FindObjectOfType<StudedTPOSActivator>();
            MenuUniversalController pointer = MenuUniversalController.instance;
            Assert.Equal("SensorGearRig(Clone)", CamPlatformManager.getActualTransform.name);
            Assert.NotNull(CamPlatformManager.getYCorrection);
            Assert.True(activator.Colibrator.activeSelf);
            Assert.False(activator.MenuObj.activeSelf);

            // Joints are in millimetres: neck (0,1200,2000) puts the head at (0,1.5,2), and right
            // wrist (300,1000,1800) puts the hand at (0.3,1.3,1.8), both raised 0.3 m.
            var skeleton = new Skeleton();
            skeleton.SetJoint(JointType.Neck, new Vector3(0, 1200, 2000));
            skeleton.SetJoint(JointType.RightWrist, new Vector3(300, 1000, 1800));
            skeleton.SetJoint(JointType.LeftWrist, new Vector3(-300, 1000, 1800));
            CurrentUserTracker.CurrentUser = 1;
            CurrentUserTracker.CurrentSkeleton = skeleton;
            TPoseCalibration.RaiseComplate();
            StandIn.Frame();
            Assert.True(activator.MenuObj.activeSelf);
            HeadSkeletonMover mover = HeadSkeletonMover.Singleton;
            Near(new Vector3(0, 1.5f, 2f), mover.Head.localPosition);
            Near(new Vector3(0.3f, 1.3f, 1.8f), mover.RHand.localPosition);

            // MoveForward is called once a frame until its caller locks; the centre then lies
            // within 0.01 above Min.z, and one MoveBack unlocks forward again.
            while (!mover.ForwardCaller.Locked)
            {
                mover.MoveForward();
                StandIn.Frame();
            }
            Assert.InRange(mover.SensorCenter.localPosition.z, mover.Min.z - 0.01f, mover.Min.z);
            Assert.False(mover.BackCaller.Locked);
            mover.MoveBack();
            Assert.False(mover.ForwardCaller.Locked);
            mover.ResetToCenter();
            Assert.Equal(Vector3.zero, mover.SensorCenter.localPosition);

            OVRInput.Connect(OVRInput.Controller.RTrackedRemote, true);
            StandIn.Frame();
            // With the right remote connected, the pointer model sits at the sensor hand's world
            // position.
            Near(mover.RHand.position, pointer.m_model.transform.position);
            OVRInput.Connect(OVRInput.Controller.RTrackedRemote, false);

            UniversalData.CurrentBot = Bots.Collection(BotsID.Bot_1);
            Load("Game");
            OVRInput.Connect(OVRInput.Controller.RTrackedRemote, true);
            Run(0.1f);
            // In Game, the same hand offset is taken in the main player's car space.
            Near(PlayerManager.GetMainPlayer.car.TransformPoint(new Vector3(0.3f, 1.3f, 1.8f)), MenuUniversalController.instance.m_model.transform.position);
            Load("Menu");
            // Back in Menu, the activator shows the menu at once, without asking for calibration
            // again.
            Assert.True(GameObject.FindObjectOfType<StudedTPOSActivator>().MenuObj.activeSelf);
        }
    }
}
