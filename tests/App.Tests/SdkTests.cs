/*
 * Checks the SDK layer that the settings build on. Keys convert to and from their numeric wire
 * values, and each key has its own read and write rights. JSON replies from the robot parse into
 * the value type their key carries. Work handed over from another thread waits for the engine's
 * frame loop. The "Engine" collection makes xUnit run these tests one at a time, since they share
 * the single engine.
 */
using System.Threading;
using BRIREREL;
using BRIREREL.Foundations;
using UnityEngine;
using Xunit;

namespace App.Tests
{
    [Collection("Engine")]
    public class SdkTests
    {
        [Fact]
        public void KeyWireValueAndAccessTypeRoundTrip()
        {
            // The camera connection key's wire value is 0x01000001, and it converts back to the
            // same key. The key can be read but not written. A value that matches no key, such as
            // 0x7F7F7F7F, comes back as the none key instead of failing.
            uint wire = BRIRERELKeyHelper.GetKeyValueByKey(BRIRERELKeys.BRIRERELCameraConnection);

            Assert.Equal(0x01000001u, wire);
            Assert.Equal(BRIRERELKeys.BRIRERELCameraConnection, BRIRERELKeyHelper.GetKeyByKeyValue(wire));
            Assert.True(BRIRERELKeyHelper.HasAccessType(BRIRERELKeys.BRIRERELCameraConnection, KeyAccessType.AccessType_Read));
            Assert.False(BRIRERELKeyHelper.HasAccessType(BRIRERELKeys.BRIRERELCameraConnection, KeyAccessType.AccessType_Write));
            Assert.Equal(BRIRERELKeys.BRIRERELKeyNone, BRIRERELKeyHelper.GetKeyByKeyValue(0x7F7F7F7F));
        }

        [Fact]
        public void ReplyFromTheRobotParsesIntoTheKeysParamType()
        {
            // The reply's Key of 16777217 is 0x01000001 written in decimal, so it is the camera
            // connection key. Tag becomes the sequence number. Value is itself a JSON string, and
            // it is parsed a second time into the bool value this key carries.
            BRIRERELResult result = new BRIRERELResult("{\"Tag\":7,\"Key\":16777217,\"Error\":0,\"Value\":\"{\\\"value\\\":true}\"}");

            Assert.Equal(BRIRERELKeys.BRIRERELCameraConnection, result.Key);
            Assert.Equal(7u, result.SequenceNumber);
            Assert.True(Assert.IsType<BRIRERELBoolParamValue>(result.Value).value);
        }

        [Fact]
        public void ReplyWithAnErrorOrBrokenJsonCarriesNoValue()
        {
            // A nonzero Error leaves Value null even though the field is present. Text that is not
            // JSON at all gives error code -1 instead of throwing.
            Assert.Null(new BRIRERELResult("{\"Tag\":1,\"Key\":16777217,\"Error\":3,\"Value\":\"\"}").Value);
            Assert.Equal(-1, new BRIRERELResult("not json").ErrorCode);
        }

        [Fact]
        public void WorkFromAnotherThreadRunsOnTheFrameLoop()
        {
            // Reset clears the engine first, so nothing queued by an earlier test runs in this
            // frame. Joining the worker makes sure its dispatch has happened. Even so, ranOn stays
            // -1 until RunFrame runs the queue on the test's own thread.
            Engine.Reset();
            int mainThread = Thread.CurrentThread.ManagedThreadId;
            int ranOn = -1;
            BRIRERELThreading threading = BRIRERELThreading.Instance;

            Thread worker = new Thread(() => threading.DispatchOnMainThread(() => ranOn = Thread.CurrentThread.ManagedThreadId));
            worker.Start();
            worker.Join();
            Assert.Equal(-1, ranOn);

            Engine.RunFrame();
            Assert.Equal(mainThread, ranOn);
        }
    }
}
