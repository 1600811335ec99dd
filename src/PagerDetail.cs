namespace System.Common
{
    /// <summary>
    /// Paging state handed to the paging procedures: the page asked for and its size go in, the
    /// page actually returned and the total row count come back.
    /// </summary>
    public class PagerDetail
    {
        public int _nCurPageNum = 0;
        public int _nPageSize = 0;
        public int _nTotalNum = 0;
    }
}
