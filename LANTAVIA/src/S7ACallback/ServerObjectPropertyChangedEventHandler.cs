/*
 * Declares a property-change handler delegate that returns a boolean.
 */
namespace S7ACallback
{
    public delegate bool ServerObjectPropertyChangedEventHandler(object sender, ServerObjectPropertyChangedEventArgs e);
}
