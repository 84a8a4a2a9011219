/*
 * Contract for hiding and showing a keyboard.
 */
namespace Torravio.Skladnik
{
    public interface IKeyboard
    {
        void Hide();
        void Show();
    }
}
