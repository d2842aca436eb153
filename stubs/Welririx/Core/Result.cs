// Stand-in for the Welririx platform: the result of every platform and business call.
using System;

namespace Welririx.Core
{
    public enum ResultSeverity { Information, Warning, Error, Failure, Disastrous }

    public class Result
    {
        /// <summary>Code of the result that tells that a load found no data.</summary>
        public const long NoDataFoundCode = 100;

        public static Result Success { get { return new Result(0, ResultSeverity.Information, ""); } }
        public static Result NoDataFound { get { return new Result(NoDataFoundCode, ResultSeverity.Warning, "No data found"); } }

        public long Code { get; private set; }
        public ResultSeverity Severity { get; private set; }
        public string Description { get; private set; }

        public bool IsSuccess { get { return Severity == ResultSeverity.Information || Severity == ResultSeverity.Warning; } }
        public bool HasFailed { get { return !IsSuccess; } }
        public bool IsNoDataFound { get { return Code == NoDataFoundCode; } }

        public Result(long code, ResultSeverity severity, string description)
            : this(code, severity, description, null)
        {
        }

        public Result(long code, ResultSeverity severity, string description, Exception exception)
        {
            Code = code;
            Severity = severity;
            Description = exception == null ? description : description + ": " + exception.Message;
        }

        /// <summary>Keeps the more severe of two results, the left one on a tie.</summary>
        public static Result operator +(Result a, Result b)
        {
            if (a == null) return b;
            if (b == null) return a;
            return b.Severity > a.Severity ? b : a;
        }
    }
}
