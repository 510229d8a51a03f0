/*
 * A class with no members, fields or behaviour.
 */
using System;

namespace IMComm.Object
{
    public class CommAccountOAuth
    { }
}
