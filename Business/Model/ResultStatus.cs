/*
 * An outcome wrapper that carries an Exception, which may be null.
 */
using System;

namespace Imagine.Business.Model
{
    public class ResultStatus
    {
        public Exception Exception { get; set; }
    }
}
