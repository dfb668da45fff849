namespace Egg.Wire.Domain.Customers
{
    /// <summary>
    /// Login with email and password.
    /// </summary>
    public class AuthDto
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public bool IsEmployeeLogin { get; set; }
    }

    /// <summary>
    /// Login with a phone number and the one-time password sent to it.
    /// </summary>
    public class MobileLoginRegisterDto
    {
        public string PhoneNumber { get; set; }
        public string Otp { get; set; }
        public bool IsEmployeeLogin { get; set; }
    }

    /// <summary>
    /// The answer to a one-time password request.
    /// </summary>
    public class OtpResultDto
    {
        public bool IsSent { get; set; }
        public string Message { get; set; }
    }
}
