/*
 * Composite key made of a table id, a data area code and two version dates, with value equality
 * and a matching hash code so that equal keys land in the same hash bucket. The properties are set
 * only in the constructor.
 */
using System;


using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess.Impl {
	internal class CacheKey {
		public int TableId { get; private set; }
		public string DataAreaCode { get; private set; }
		public DateTime VersionDate { get; private set; }
		public DateTime VersionStartDate { get; private set; }

		public CacheKey(int tableId, string dataAreaCode, DateTime versionDate, DateTime versionStartDate) {
			this.TableId = tableId;
			// A null area code is stored as empty. Keys built with null and with an empty string
			// therefore compare equal, and GetHashCode never dereferences null.
			this.DataAreaCode = dataAreaCode == null ? string.Empty : dataAreaCode;
			this.VersionDate = versionDate;
			this.VersionStartDate = versionStartDate;
		}

		public override bool Equals(object obj) {
			if (ReferenceEquals(null, obj)) {
				return false;
			}
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			if (obj.GetType() != typeof(CacheKey)) {
				return false;
			}
			CacheKey that = (CacheKey)obj;
			return that.TableId == TableId
			       && Equals(that.DataAreaCode, DataAreaCode)
			       && that.VersionDate == VersionDate
			       && that.VersionStartDate == VersionStartDate;
		}

		public override int GetHashCode() {
			return this.TableId * 397 ^ this.DataAreaCode.GetHashCode() 
				^ this.VersionDate.GetHashCode() ^ this.VersionStartDate.GetHashCode();
		}
	}
}
