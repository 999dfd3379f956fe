/*
 * Lists product records for a ProductRequest, filtered, counted, sorted by production time and
 * optionally paged. The single-argument query owns a short-lived ProcessDB and hands it to the
 * two-argument query, which builds the IQueryable step by step and writes TotalNum back into the
 * request before the page is taken.
 */
using Calnoren.DataBase.Model;
using Calnoren.Process.DataBase.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Model = Calnoren.Process.DataBase.Models;

namespace Calnoren.Process.DataBase.Managers
{
    public class ProductManager : ModelManager<Model.PRODUCT, ProcessDB>
    {
        public List<Model.PRODUCT> QueryProducts(ProductRequest request)
        {
            using (var context = new ProcessDB())
            {
                return this.QueryProducts(request, context);
            }
        }

        public List<Model.PRODUCT> QueryProducts(ProductRequest request, ProcessDB context)
        {
            // The starting Where(u => true) only makes a reassignable IQueryable; each filter
            // below applies only when its request field is set.
            var q = context.PRODUCT.Where(u => true);

            if (request.StartTime is DateTime startTime)
            {
                q = q.Where(u => u.PRODUCE_TIME >= startTime);
            }
            if (request.EndTime is DateTime endTime)
            {
                q = q.Where(u => u.PRODUCE_TIME <= endTime);
            }
            if (!string.IsNullOrWhiteSpace(request.StationCode))
            {
                q = q.Where(u => u.STATION_CODE == request.StationCode);
            }
            if (!string.IsNullOrWhiteSpace(request.ResultFilter))
            {
                // ResultFilter and DescFilter are substring matches, while StationCode must match
                // exactly.
                q = q.Where(u => u.RESULT.Contains(request.ResultFilter));
            }
            if (!string.IsNullOrWhiteSpace(request.DescFilter))
            {
                q = q.Where(u => u.DESC.Contains(request.DescFilter));
            }
            if (request.IsSynced.HasValue)
            {
                q = q.Where(u => u.IS_SYNCED == null || u.IS_SYNCED.Value == request.IsSynced.Value);
            }
            // The count runs as its own query over the filtered rows and ignores paging.
            request.TotalNum = q.Count();
            if (request.IsOrderAsc)
                q = q.OrderBy(u => u.PRODUCE_TIME);
            else
                q = q.OrderByDescending(u => u.PRODUCE_TIME);
            // If either PageNum or PageSize is zero or below, every matching row is returned in
            // one list.
            if (request.PageNum > 0 && request.PageSize > 0)
            {
                return q.Skip(request.PageSize * (request.PageNum - 1)).Take(request.PageSize).ToList();
            }
            return q.ToList();
        }
    }
    public class ProductRequest : BaseRequest
    {
        /// <summary>
        /// Blank or whitespace-only values leave the results unfiltered.
        /// </summary>
        public string ResultFilter { get; set; }
        public string DescFilter { get; set; }
    }
}
