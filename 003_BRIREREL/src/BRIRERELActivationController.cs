namespace BRIREREL
{
    /// <summary>
    /// The robot's and the gamepad's activation. Both are decided by the activation service and the robot;
    /// this side only passes requests and reports their answers.
    /// </summary>
    public class BRIRERELActivationController
    {
        private readonly BRIRERELRobotActivation mRobotActivation = new BRIRERELRobotActivation();
        private readonly BRIRERELGamePadActivation mGamePadActivation = new BRIRERELGamePadActivation();

        public BRIRERELRobotActivation GetRobotActivation()
        {
            return mRobotActivation;
        }

        public BRIRERELGamePadActivation GetGamePadActivation()
        {
            return mGamePadActivation;
        }

        public void Destroy()
        {
            mRobotActivation.Destroy();
            mGamePadActivation.Destroy();
        }
    }
}
