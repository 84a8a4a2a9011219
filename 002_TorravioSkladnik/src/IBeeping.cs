namespace Torravio.Skladnik
{
    public interface IBeeping
    {
        void Beep(int number, bool warning);
    }
}
