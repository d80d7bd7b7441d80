using System.Threading.Tasks;
using Norvezo.Rest.GaldaLor.Request;
using Norvezo.Rest.GaldaLor.Response;
using Refit;

namespace Norvezo.Rest.GaldaLor.Contract
{
    /// <summary>
    /// Login runs in two steps: a start call issues a challenge and a complete call finishes it.
    /// </summary>
    [Headers("Content-Type: application/json", "Accept: application/json")]
    public interface ILoginGaldaLorService
    {
        [Post("/customer/startLogin")]
        Task<LoginResponse> StartLogin([Body] LoginRequest loginRequest);

        [Post("/customer/completeLogin")]
        Task<CompleteLoginResponse> CompleteLogin([Body] CompleteLoginRequest loginRequest);

        [Post("/customer/startCustomerCreation")]
        Task<CustomerCreationResponse> StartCustomerCreation([Body] StartCustomerCreationRequest loginRequest);

        [Post("/customer/completeCustomerCreation")]
        Task<CompleteLoginResponse> CompleteCustomerCreation(
            [Body] CompleteCustomerCreationRequest completeCustomerCreationRequest);

        /// <summary>
        /// Resends the login challenge; no response body is read.
        /// </summary>
        [Post("/customer/sendLoginSms")]
        Task SendLoginSms([Body] ResendChallengeRequest resendChallengeRequest);

        [Post("/customer/sendLoginEmail")]
        Task SendLoginEmail([Body] ResendChallengeRequest resendChallengeRequest);

        /// <summary>
        /// The request has no Body attribute, so Refit decides how to send it; keep it that way
        /// only if the server accepts that form.
        /// </summary>
        [Post("/customer/logout")]
        Task Logout(LogoutRequest sessionToken);
    }
}
