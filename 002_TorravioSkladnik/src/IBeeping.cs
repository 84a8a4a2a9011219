namespace Torravio.Skladnik
{
    public interface IBeeping
    {
        void Beep(int number = 1, bool type = false);
    }
}
