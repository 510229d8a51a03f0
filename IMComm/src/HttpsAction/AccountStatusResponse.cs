/*
 * Response for the account status call; all its fields come from CommResponse.
 */
namespace IMComm.HttpsAction
{
    public class AccountStatusResponse:CommResponse
    {
       
    }
}
