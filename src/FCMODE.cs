// How Fader.SetupArrays classes each faded object (checked in this order).
public enum FCMODE
{
    FCMODE_TMPT,
    FCMODE_SLICEDSPRITE,
    FCMODE_PS,
    FCMODE_MESH,
    FCMODE_SPRITERENDERER
}
