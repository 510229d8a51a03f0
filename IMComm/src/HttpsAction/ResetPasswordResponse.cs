/*
 * Reply type for password reset; it adds nothing beyond CommResponse's ack_code and ack_desc.
 */
using IMComm;

namespace IMComm.HttpsAction
{
    public class ResetPasswordResponse:CommResponse
    {
    }
}
