/*
 * Base for clusterers that turns the process result pointer into a SafeClustererResult over a
 * copied ClustererResult.
 */
namespace Analysis.Bricks
{
    using Base;

    public abstract class Clusterer : Processor<ClustererOptions, ClustererData, ClustererResult>
    {
        protected override unsafe SafeData<ClustererResult> ConvertResult(ProcessResult* resptr)
        {
            ClustererResult* res = (ClustererResult*)resptr;
            return new SafeClustererResult(*res);
        }
    }  
}
