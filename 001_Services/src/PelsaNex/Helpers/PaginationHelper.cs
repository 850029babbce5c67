/*
 * Clamps page numbers and page sizes into valid ranges, and counts the pages needed for a result
 * total.
 */
using System;
using System.Web;

namespace PelsaNex.Helpers
{
    public class PaginationHelper
    {
        public static int DEFAULT_PAGE_SIZE = 15;
        public static int MAX_PAGE_SIZE = 100;
        public static int GetMaxPage(int pageSize, int results)
        {
            // For 31 results at size 15, 31/15 ≈ 2.07 rounds up to 3; zero results, or no more
            // than one page of them, give 1.
            return results > pageSize ? (int)Math.Ceiling((float)results / (float)pageSize) : 1;
        }

        public static int GetPage(int page)
        {
            if (page < 1)
            {
                return 1;
            }
            return page;
        }

        /// <summary>
        /// A size of 0 becomes 15 and 250 becomes 100, so the result is always a positive divisor
        /// for GetMaxPage.
        /// </summary>
        public static int GetPageSize(int size)
        {
            if (size < 1)
            {
                return PaginationHelper.DEFAULT_PAGE_SIZE;
            }
            else if (size > PaginationHelper.MAX_PAGE_SIZE)
            {
                return PaginationHelper.MAX_PAGE_SIZE;
            }
            return size;
        }
    }
}
