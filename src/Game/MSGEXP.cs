// Face expression of a level message (Level.ShowMsg, Msg.Show): 0 shows the bare face, n >= 1 also shows
// srFaceMortimerExpression[n - 1] / srFaceKateExpression[n - 1]. The sprite order lives in the scene;
// the named values follow alphabetical order.
namespace Game
{
    public enum MSGEXP
    {
        MSGE_NONE = 0,
        MSGE_ANGRY,
        MSGE_DIVING,
        MSGE_HAPPY,
        MSGE_SAD,
        MSGE_THINK
    }
}
