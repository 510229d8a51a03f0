/*
 * Typed registration reply that adds nothing to CommResponse.
 */
namespace IMComm.HttpsAction
{
    public class AccountRegisterResponse : CommResponse
    {
    }
}
