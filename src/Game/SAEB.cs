// End behaviour of an animation (Fader, Mover, Scaler, Rotator, DKSprite, DKAnimator):
// STOP stays at the end, LOOP restarts, PINGPONG goes back and forth, PINGPONG1 makes one return trip and
// then disables the renderer, PINGPONG1STAY makes one return trip and stops, DISABLE turns off the renderer,
// DEACTIVATE deactivates the GameObject, DESTROY destroys it, RESET goes back to the start, INF runs on.
namespace Game
{
    public enum SAEB
    {
        SAEB_STOP,
        SAEB_LOOP,
        SAEB_PINGPONG,
        SAEB_PINGPONG1,
        SAEB_PINGPONG1STAY,
        SAEB_DISABLE,
        SAEB_DEACTIVATE,
        SAEB_DESTROY,
        SAEB_RESET,
        SAEB_INF
    }
}
