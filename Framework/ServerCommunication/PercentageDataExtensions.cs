/*
 * Converts an ActivityQuestionInfo into a new ResponseData by copying its attempt number, question
 * number and response; any other ResponseData members keep their defaults.
 */
using Imagine.Business.Model;
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication{
    public static class PercentageDataExtensions
    {
        public static ResponseData ToResponseData(this ActivityQuestionInfo activityQuestionInfo)
        {
            return new ResponseData
            {
                AttemptNumber = activityQuestionInfo.AttemptNumber,
                QuestionNumber = activityQuestionInfo.QuestionNumber,
                Response = activityQuestionInfo.Response
            };
        }
    }
}
