/*
 * Contract for sounding a number of beeps, one by default, optionally as a warning.
 */
namespace Torravio.Skladnik
{
    public interface IBeeping
    {
        void Beep(int number = 1, bool warning = false);
    }
}
