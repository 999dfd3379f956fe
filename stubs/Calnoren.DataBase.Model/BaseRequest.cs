// Stand-in for the shared Calnoren.DataBase.Model library: the filters and paging common to every
// query request, as the managers read them.
using System;

namespace Calnoren.DataBase.Model
{
    public class BaseRequest
    {
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public string StationCode { get; set; }
        public string SearchTxt { get; set; }
        public bool? IsSynced { get; set; }
        public bool IsOrderAsc { get; set; }
        /// <summary>1-based page number; zero or less returns every match.</summary>
        public int PageNum { get; set; }
        public int PageSize { get; set; }
        /// <summary>Set by the query: the number of matches before paging.</summary>
        public int TotalNum { get; set; }
    }
}
