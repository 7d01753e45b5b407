/*
 * Stores an identifier and an AutoTag.CoverResultDelegate callback, both set once by the
 * constructor.
 */
namespace SyvoNix
{
    class GetCoverHelper
    {
        string id;
        AutoTag.CoverResultDelegate resultCallback;
        public GetCoverHelper(string amazonID, AutoTag.CoverResultDelegate deleg)
        {
            id = amazonID;
            resultCallback = deleg;
        }
    }
}
