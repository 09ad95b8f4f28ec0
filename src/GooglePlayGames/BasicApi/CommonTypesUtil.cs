/*
 * Only positive response statuses count as success.
 */
namespace GooglePlayGames.BasicApi
{
    using UnityEngine;

    public class CommonTypesUtil
    {
        public static bool StatusIsSuccess(ResponseStatus status)
        {
            return status > 0;
        }
    }
}
