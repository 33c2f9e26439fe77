/*
 * Result envelope for service calls. Static factories on ServiceResponse build success, exception,
 * failure and not-found results, and ServiceResponse<T> adds a payload. The status fields have
 * private setters, so only these factories, which sit in the base class, can set them. Callers
 * check IsSuccess, then read Payload or ErrorMessage and ErrorCode.
 */
using System.Diagnostics.CodeAnalysis;
using BelriDex.Shared.Extensions;
using Newtonsoft.Json;

namespace BelriDex.Shared.Models
{
    public class Error
    {
        public string Message { get; set; }
        public string Code { get; set; }
    }

    public class ServiceResponse
    {
        public bool IsSuccess { get; private set; }
        public int PreferredStatusCode { get; private set; }
        public string ErrorMessage { get; private set; }
        public string ErrorCode { get; private set; }

        /// <summary>
        /// Success with a payload. The status defaults to 200, but another code such as 201 can be
        /// passed.
        /// </summary>
        public static ServiceResponse<T> Success<T>(T payload, int statusCode = 200)
        {
            return new ServiceResponse<T>
            {
                Payload = payload,
                IsSuccess = true,
                PreferredStatusCode = statusCode
            };
        }

        public static ServiceResponse Success(int statusCode = 200)
        {
            return new ServiceResponse
            {
                IsSuccess = true,
                PreferredStatusCode = statusCode,
            };
        }

        /// <summary>
        /// Wraps an exception as a failure with code "Exception", the message from RecurseMessage,
        /// and status 500 unless another is given.
        /// </summary>
        public static ServiceResponse FromException(Exception ex, int status = 500)
        {
            return new ServiceResponse
            {
                PreferredStatusCode = status,
                IsSuccess = false,
                ErrorMessage = ex.RecurseMessage(),
                ErrorCode = Constants.ErrorCodes.Exception
            };
        }
        public static ServiceResponse<T> FromException<T>(Exception ex, int status = 500)
        {
            return new ServiceResponse<T>
            {
                PreferredStatusCode = status,
                IsSuccess = false,
                ErrorMessage = ex.RecurseMessage(),
                ErrorCode = Constants.ErrorCodes.Exception
            };
        }
        /// <summary>
        /// IsSuccess keeps its default of false, so every Fail result is a failure whatever status
        /// is passed.
        /// </summary>
        public static ServiceResponse Fail(string errorMessage, string errorCode, int status)
        {
            return new ServiceResponse
            {
                PreferredStatusCode = status,
                ErrorMessage = errorMessage,
                ErrorCode = errorCode
            };
        }

        public static ServiceResponse<T> Fail<T>(string errorMessage, string errorCode, int status)
        {
            return new ServiceResponse<T>
            {
                PreferredStatusCode = status,
                ErrorMessage = errorMessage,
                ErrorCode = errorCode
            };
        }

        [SuppressMessage("Sonar Code Smell", "csharpsquid:S4136", Justification = "Not equal to previous declaration")]
        public static ServiceResponse<TBlame> NotFound<TBlame>(int id)
        {
            // Names the payload type itself in the message, e.g. NotFound<InstructorModel>(5)
            // gives "Entity InstructorModel not found with id: 5" with status 404.
            return NotFound<TBlame, TBlame>(id);

        }
        /// <summary>
        /// T is the payload type and TBlame only supplies the entity name, so a response of one
        /// type can report a missing entity of another type.
        /// </summary>
        public static ServiceResponse<T> NotFound<T, TBlame>(int id)
        {
            return new ServiceResponse<T>
            {
                PreferredStatusCode = 404,
                ErrorMessage = $"Entity {typeof(TBlame).Name} not found with id: {id}",
                ErrorCode = Constants.ErrorCodes.NotFound
            };
        }

        /// <summary>
        /// The search text is appended as it is; a null search leaves the message ending after the
        /// colon.
        /// </summary>
        public static ServiceResponse<TBlame> NotFound<TBlame>(string search)
        {
            return new ServiceResponse<TBlame>
            {
                PreferredStatusCode = 404,
                ErrorMessage = $"Entity {typeof(TBlame).Name} not found with search: " + search,
                ErrorCode = Constants.ErrorCodes.NotFound
            };
        }

        public static ServiceResponse NotFound(int id)
        {
            return new ServiceResponse
            {
                PreferredStatusCode = 404,
                ErrorMessage = $"Entity not found with id: {id}",
                ErrorCode = Constants.ErrorCodes.NotFound
            };
        }
    }

    public class ServiceResponse<T> : ServiceResponse
    {
        public T Payload { get; set; }

        /// <summary>
        /// Lets a method returning ServiceResponse&lt;T&gt; return a bare T, which becomes a 200
        /// success.
        /// </summary>
        public static implicit operator ServiceResponse<T>(T value)
        {
            return ServiceResponse.Success(value);
        }
        /// <summary>
        /// Likewise, a returned Exception becomes a 500 failure through FromException.
        /// </summary>
        public static implicit operator ServiceResponse<T>(Exception ex)
        {
            return ServiceResponse.FromException<T>(ex);
        }

    }
}
