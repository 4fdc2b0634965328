/*
 * Streams every raw line from the board to a WebSocket client. Each connection subscribes to the
 * shared response observable and queues lines in its own unbounded channel. A send loop turns each
 * queued line into one text message. A separate receive loop reads from the client only to notice
 * its close, then cancels a token shared with the send loop so both end. Requests that are not
 * WebSocket upgrades go straight to the next middleware.
 */
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using DeviceProxy.Device.Models.Responses;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace DeviceProxy.Middlewares
{
    /// <summary>
    /// Accepts a WebSocket request and sends the client each line the board sends, one text
    /// message a line, until the client closes; other requests go on to the next middleware.
    /// </summary>
    public class ResponseStreamWebSocketMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly IObservable<RawResponse> _responses;

        public ResponseStreamWebSocketMiddleware(RequestDelegate next, IObservable<RawResponse> responses)
        {
            _next = next;
            _responses = responses;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                await _next(context);
                return;
            }

            using var webSocket = await context.WebSockets.AcceptWebSocketAsync();
            // The unbounded channel separates the observable's publishing thread from the send
            // loop, so TryWrite does not wait on a slow client.
            var lines = Channel.CreateUnbounded<string>();
            // Disposing the subscription when the request ends stops lines from being queued for a
            // socket that is gone.
            using var subscription = _responses.Subscribe(r => lines.Writer.TryWrite(r.Raw));
            using var closed = new CancellationTokenSource();
            // Started without awaiting so receiving and sending run side by side; this task alone
            // cancels closed.
            var receiving = ReceiveUntilClosedAsync(webSocket, closed);

            try
            {
                // Cancellation from the receive loop, or a socket error while sending, ends this
                // loop and is swallowed. In either case the receive task is awaited below before
                // the socket is disposed.
                await foreach (var line in lines.Reader.ReadAllAsync(closed.Token))
                {
                    await webSocket.SendAsync(Encoding.UTF8.GetBytes(line), WebSocketMessageType.Text, true, closed.Token);
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is WebSocketException)
            {
            }

            await receiving;
        }

        private static async Task ReceiveUntilClosedAsync(WebSocket webSocket, CancellationTokenSource closed)
        {
            var buffer = new byte[1024];
            try
            {
                // Received data is thrown away; the loop only waits for a Close frame and ignores
                // cancellation so the close handshake can finish.
                while ((await webSocket.ReceiveAsync(buffer, CancellationToken.None)).MessageType != WebSocketMessageType.Close)
                {
                }

                // Answers the client's Close so the handshake completes from this side too.
                await webSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
            }
            catch (WebSocketException)
            {
            }
            finally
            {
                // Cancelling in finally stops the send loop whether the client closed normally or
                // the socket failed.
                closed.Cancel();
            }
        }
    }

    public static class ResponseStreamWebSocketMiddlewareExtensions
    {
        /// <summary>
        /// UseMiddleware resolves the constructor's IObservable&lt;RawResponse&gt; from the service
        /// container.
        /// </summary>
        public static IApplicationBuilder UseResponseStreamWebSocket(this IApplicationBuilder app)
        {
            return app.UseMiddleware<ResponseStreamWebSocketMiddleware>();
        }
    }
}
