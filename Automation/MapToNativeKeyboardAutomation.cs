/*
 * Declares plain data holders for automation messages, with settable string properties and no
 * behavior. They are an image comparison result, a test request describing the client machine and
 * app, and an empty test response.
 */
using System;
using Imagine.Interface.Primitives;
using UnityEngine;
using Uniject;
using QuaviTix;
using Imagine.Framework;
using Imagine.Interface.Framework;
using Imagine.Interface.Static;

namespace Imagine.Automation
{
    public class CompareImageResponse
    {
        public CompareImageResponse()
        {
        }

        public string Value { get; set; }
    }

    public class TestRequest
    {
        public TestRequest()
        {
        }

        public string CheckOutName { get; set; }

        public string OperatingSystem { get; set; }

        public string AppVersion { get; set; }

        public string Platform { get; set; }

        public string MacAddress { get; set; }
    }

    public class TestResponse
    {
        public TestResponse()
        {
        }
    }
}
