/*
 * Contract for raising or lowering a level, each given a pending count.
 */
namespace ColorTools
{
    public interface ILevelController
    {
        void IncreaseLevel(int videoPendingCount);
        void DecreaseLevel(int audioPendingCount);
    }
}
