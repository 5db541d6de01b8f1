namespace Analysis.Bricks
{
    /// <summary>
    /// Stateful block: Update feeds one input, GetResult reads the state reached.
    /// </summary>
    public abstract class Updatable<OPT, DATA, RES> : Initializable<OPT>
        where OPT : struct
        where DATA : unmanaged
        where RES : unmanaged
    {
        protected abstract unsafe SafeData<RES> ConvertResult(UpdateResult* resptr);

        public unsafe UpdateState Update(SafeData<DATA> data)
        {
            DATA d = data.Target;
            ((Data*)&d)->Type = MarshalConstants.DataType;
            return Import.Update(target, (UpdateData*)&d);
        }

        public unsafe SafeData<RES> GetResult()
        {
            RES res = default(RES);
            *(int*)&res = MarshalConstants.ResultType;
            Import.GetUpdateResult(target, (UpdateResult*)&res);
            return ConvertResult((UpdateResult*)&res);
        }
    }

    /// <summary>
    /// Optical-flow calculators: frame in, vector matrix out.
    /// </summary>
    public abstract class OFC : Updatable<OFCOptions, OFCData, OFCResult>
    {
        protected override unsafe SafeData<OFCResult> ConvertResult(UpdateResult* resptr)
        {
            OFCResult* res = (OFCResult*)resptr;
            return new SafeOFCResult(*res);
        }
    }
}
