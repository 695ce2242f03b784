namespace MsgViewer
{
    /// <summary>
    /// A row of the page-count table: No, File Name, Pages, File Size (Bytes), Modified Date, Created Date,
    /// Accessed Date, File Path.
    /// </summary>
    public class Table
    {
        public Table(string strFirst, string strSecond, string strThird, string strForth, string strFifth, string strSixth, string strSeventh, string strEight)
        {
            FirstColumn = strFirst;
            SecondColumn = strSecond;
            ThirdColumn = strThird;
            ForthColumn = strForth;
            FifthColumn = strFifth;
            SixthColumn = strSixth;
            SeventhColumn = strSeventh;
            EightColumn = strEight;
        }

        public string FirstColumn { get; set; }

        public string SecondColumn { get; set; }

        public string ThirdColumn { get; set; }

        public string ForthColumn { get; set; }

        public string FifthColumn { get; set; }

        public string SixthColumn { get; set; }

        public string SeventhColumn { get; set; }

        public string EightColumn { get; set; }
    }
}
