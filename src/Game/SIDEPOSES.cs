// Pose numbers for Person.SetPose (DKAnimator clip "Pose" + pose.ToString("d2")), used in Cinematics.Levels43-45.cs.
// The clip numbers live in the scenes, not in the code; these are numbered 0..12 in alphabetical order.
namespace Game
{
    public static class SIDEPOSES
    {
        public const int ANGER = 0;
        public const int BORED = 1;
        public const int BORED_RIGHT = 2;
        public const int EMBARRASSMENT = 3;
        public const int HOPE = 4;
        public const int IDLE = 5;
        public const int INITIATION = 6;
        public const int NEGATION = 7;
        public const int OK = 8;
        public const int SHOCK = 9;
        public const int SILENCE = 10;
        public const int STRESS = 11;
        public const int TIRED = 12;
    }
}
