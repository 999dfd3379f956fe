/*
 * Reads alarm rows for callers that pass an AlarmRequest. The one-argument query opens and
 * disposes its own ProcessDB, while the two-argument one runs on a context the caller supplies.
 * Both build a single query from optional filters, write the unpaged match count back into the
 * request, then sort by raise time and optionally page.
 */
using Calnoren.DataBase.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Model = Calnoren.Process.DataBase.Models;

namespace Calnoren.Process.DataBase.Managers
{
    public class AlarmManager : ModelManager<Model.ALARM, ProcessDB>
    {
        /// <summary>
        /// The list is fully loaded before the using block disposes the context, so the results
        /// stay usable afterwards.
        /// </summary>
        public List<Model.ALARM> QueryAlarms(AlarmRequest request)
        {
            using (var context = new ProcessDB())
            {
                return this.QueryAlarms(request, context);
            }
        }

        public List<Model.ALARM> QueryAlarms(AlarmRequest request, ProcessDB context)
        {
            // Where(u => true) turns the set into an IQueryable variable that each optional filter
            // below can reassign; nothing runs against the database until Count or ToList.
            var q = context.ALARM.Where(u => true);
            if (request.StartTime is DateTime startTime)
            {
                q = q.Where(u => u.ALARM_RAISE_TIME >= startTime);
            }
            if (request.EndTime is DateTime endTime)
            {
                q = q.Where(u => u.ALARM_RAISE_TIME <= endTime);
            }
            if (request.SourceName.Count > 0)
            {
                // An empty SourceName list means no source filter, not a filter that matches
                // nothing.
                q = q.Where(u => request.SourceName.Contains(u.ALARM_SOURCE));
            }
            if (!string.IsNullOrWhiteSpace(request.SearchTxt))
            {
                q = q.Where(u => u.ALARM_DESCRIPTION.Contains(request.SearchTxt));
            }
            if (!string.IsNullOrWhiteSpace(request.StationCode))
            {
                q = q.Where(u => u.STATION_CODE == request.StationCode);
            }
            if (request.IsSynced.HasValue)
            {
                // Rows whose sync flag is null match whichever IsSynced value is asked for.
                q = q.Where(u => u.IS_SYNCED == null || u.IS_SYNCED.Value == request.IsSynced.Value);
            }
            // The count is taken before sorting and paging, so TotalNum is the full filtered total
            // rather than the size of one page.
            request.TotalNum = q.Count();
            if (request.IsOrderAsc)
                q = q.OrderBy(u => u.ALARM_RAISE_TIME);
            else
                q = q.OrderByDescending(u => u.ALARM_RAISE_TIME);
            if (request.PageSize > 0 && request.PageNum > 0)
            {
                // Page numbers start at 1: PageSize 20 and PageNum 3 skip 40 rows and return rows
                // 41 to 60.
                return q.Skip(request.PageSize * (request.PageNum - 1)).Take(request.PageSize).ToList();
            }
            else
            {
                return q.ToList();
            }
        }
    }

    public class AlarmRequest : BaseRequest
    {
        public List<string> SourceName { get; set; } = new List<string>();
    }
}
