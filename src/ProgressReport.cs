/*
 * Plain data passed through IProgress to report launch and restore progress and errors.
 */
namespace WindowPositionRestore
{
    internal class ProgressReport
    {
        public int percent;
        public string detailStr;
        public string errorStr;
        public bool bContinueFlag;
    }
}
