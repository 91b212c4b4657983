/*
 * Runs a small HTTP server on a loopback port for the house-ad tests, which create it in a using
 * block. The constructor starts an HttpListener and a background thread. That thread records each
 * request path under a lock and serves two responses: the JSON ad list, or a PNG built in memory.
 * Every other path gets a 404. Dispose closes the listener, which makes the blocked GetContext
 * throw and ends the thread. WaitForAds advances game frames until the plug-in reports an
 * interstitial advert.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace EmpirePenguins.Tests
{
    /// <summary>
    /// The house-ad server that Keys points at (http://127.0.0.1:8642/houseads.json): the ad list at
    /// houseads.json/true with one active interstitial, and its image, a 64x32 PNG, at ad.png.
    /// </summary>
    public sealed class HouseAdServer : IDisposable
    {
        public const int ImageWidth = 64, ImageHeight = 32;
        public const string AdUrl = "https://studio.example/other-game";
        /// <summary>
        /// The slot's updatetime of 7 matches the cached image name interstitial7.png that the
        /// interstitial tests check for.
        /// </summary>
        private const string Json = "{\"slots\":[{\"slotid\":\"interstitial\",\"updatetime\":7,\"active\":true,\"adurl\":\"" + AdUrl
            + "\",\"imgurl\":\"http://127.0.0.1:8642/ad.png\",\"hd\":\"true\",\"x\":0,\"y\":0}],\"containers\":[]}";

        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Written by the serving thread and read by the test thread, so every access takes a lock
        /// on this list.
        /// </summary>
        private readonly List<string> requests = new List<string>();

        public HouseAdServer()
        {
            listener.Prefixes.Add("http://127.0.0.1:8642/");
            listener.Start();
            // A background thread, so the process can exit while it is still blocked waiting for a
            // request.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The paths asked for, in order.</summary>
        public string[] Requests
        {
            // Returns a copy made under the lock, so callers never see the list while the server
            // thread is adding to it.
            get { lock (requests) return requests.ToArray(); }
        }

        public void Dispose()
        {
            // Closing the listener is also what stops Serve: its pending GetContext throws, and
            // the loop returns.
            listener.Close();
        }

        /// <summary>Runs frames until the interstitial house ad and its image have arrived.</summary>
        public static void WaitForAds()
        {
            var clock = Stopwatch.StartNew();
            // Gives up after 20 real seconds. The sleep gives the server thread time to answer,
            // and each frame advances the game by 0.1 s.
            while (clock.Elapsed.TotalSeconds < 20 && PluginInterface.HouseAdInstance.GetAdvertAtSlot("interstitial") == null)
            {
                Thread.Sleep(10);
                Host.Frame(0.1f);
            }
            // If the advert never arrived in time, this assertion fails the test.
            Assert.NotNull(PluginInterface.HouseAdInstance.GetAdvertAtSlot("interstitial"));
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // Any failure to get a context, including the one caused by Dispose, ends the
                    // thread.
                    return;
                }
                string path = context.Request.Url.AbsolutePath;
                lock (requests)
                    requests.Add(path);
                byte[] body = path == "/houseads.json/true" ? Encoding.UTF8.GetBytes(Json) : path == "/ad.png" ? Png(ImageWidth, ImageHeight) : null;
                context.Response.StatusCode = body == null ? 404 : 200;
                // Each response is closed, so a client never waits for more data.
                context.Response.KeepAlive = false; // no pooled connection outlives this server
                if (body != null)
                    context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        // A valid grey PNG: signature, IHDR, one IDAT (zlib, one stored block of zero rows), IEND.
        private static byte[] Png(int width, int height)
        {
            // A PNG row is one filter byte followed by one byte per pixel, all zero here: 32 × (64
            // + 1) = 2080 bytes.
            var rows = new byte[height * (width + 1)];
            var zlib = new MemoryStream();
            // zlib header 78 01, then a final stored deflate block: the byte 1, LEN as two
            // little-endian bytes, then NLEN, its ones' complement. A stored block holds at most
            // 65535 bytes, so width and height must keep rows.Length within that.
            zlib.Write(new byte[] { 0x78, 0x01, 1, (byte)rows.Length, (byte)(rows.Length >> 8), (byte)~rows.Length, (byte)(~rows.Length >> 8) }, 0, 7);
            zlib.Write(rows, 0, rows.Length);
            // Adler-32 sums: a starts at 1 and stays 1 over zero bytes, while b gains 1 per byte;
            // for 2080 bytes, b = 2080.
            zlib.Write(BigEndian((uint)rows.Length % 65521 << 16 | 1), 0, 4); // Adler-32 of zeros: a = 1, b = length
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var header = new MemoryStream();
            header.Write(BigEndian((uint)width), 0, 4);
            header.Write(BigEndian((uint)height), 0, 4);
            // Bit depth 8, colour type 0 (greyscale), then compression, filter and interlace
            // methods, all 0.
            header.Write(new byte[] { 8, 0, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", zlib.ToArray());
            // IEND carries no data, but it still gets a length and a CRC.
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type);
            // Type and data go into one buffer because the chunk CRC covers both.
            Array.Resize(ref typed, 4 + data.Length);
            Array.Copy(data, 0, typed, 4, data.Length);
            // Bitwise CRC-32 with the reflected polynomial. It starts from all ones, and the
            // result is inverted when written.
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            // The length field counts only the data, not the four type bytes.
            png.Write(BigEndian((uint)data.Length), 0, 4);
            png.Write(typed, 0, typed.Length);
            png.Write(BigEndian(~crc), 0, 4);
        }

        private static byte[] BigEndian(uint value)
        {
            // PNG stores multi-byte integers most significant byte first.
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }
    }
}
