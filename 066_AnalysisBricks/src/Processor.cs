namespace Analysis.Bricks
{
    /// <summary>
    /// Stateless block: one Process call per input, the result is released with DisposeResult.
    /// </summary>
    public abstract class Processor<OPT, DATA, RES> : Initializable<OPT>
        where OPT : struct
        where DATA : unmanaged
        where RES : unmanaged
    {
        protected abstract unsafe SafeData<RES> ConvertResult(ProcessResult* resptr);

        public unsafe SafeData<RES> Process(SafeData<DATA> data)
        {
            DATA d = data.Target;
            ((Data*)&d)->Type = MarshalConstants.DataType;
            RES res = default(RES);
            *(int*)&res = MarshalConstants.ResultType;
            Import.Process(target, (ProcessData*)&d, (ProcessResult*)&res);
            return ConvertResult((ProcessResult*)&res);
        }

        public unsafe void DisposeResult(SafeData<RES> result)
        {
            RES res = result.Target;
            Import.DisposeResult(target, (ProcessResult*)&res);
        }
    }
}
