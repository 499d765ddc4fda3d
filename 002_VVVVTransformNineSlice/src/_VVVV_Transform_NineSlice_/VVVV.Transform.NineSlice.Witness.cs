namespace _VVVV_Transform_NineSlice_.VVVV.Transform
{
    internal partial class __NineSlice_P_EVALUATOR__
    {
        /// <summary>
        /// Stands for the NineSlice node that this evaluator runs.
        /// </summary>
        internal sealed class __WITNESS__ { }
    }
    
    internal partial class __VVVV_Transform_NineSliceApplication_P_EVALUATOR__
    {
        /// <summary>
        /// Stands for the application node that this evaluator runs.
        /// </summary>
        internal sealed class __WITNESS__ { }
    }
}
