using System.Collections.Generic;

namespace Galnoro.Mobile.Core.Models
{
    public class PaginationResponseModel<T>
    {
        public IList<T> Results { get; set; }

        public PaginationMetaModel Meta { get; set; }

        /// <summary>
        /// Extra value of the answer; the ranking of a group puts here the LastMatchUpdated
        /// response header.
        /// </summary>
        public string AdditionalData { get; set; }
    }
}
