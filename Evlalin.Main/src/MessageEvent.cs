/*
 * Declares the handler signature used to pass a MessageArgs value to subscribers.
 */
namespace Evlalin.Main
{
    public delegate void MessageEvent(MessageArgs msgArgs);
}
