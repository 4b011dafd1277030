/*
 * Exposes the card reader service over HTTP: each action resolves ICardReaderService from
 * ServiceFactory, calls one of its methods and turns the result into a status code and body. Every
 * action body is handed to Invoke, which runs it on a new single-threaded-apartment thread while
 * holding a lock shared by all controller instances. At most one service call therefore runs at a
 * time, and the request thread blocks until it finishes. Exceptions are caught inside each action
 * body, written to the trace writer and mapped to a bare status code without a body.
 */
using CardReader.Common;
using CardReader.Core.Model;
using CardReader.Interfaces.Service;
using Gradient.DeviceService.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;

namespace CardReader.Controller
{
    /// <summary>
    /// Stellt die Webschnittstelle für den einfachen Zugriff auf ein Kartenlesegerät zur Verfügung.
    /// </summary>
    public class CardReaderController : ApiController, IDeviceController
    {
        #region Fields

        /// <summary>
        /// Die Controller-Beschreibung.
        /// </summary>
        private readonly IControllerDescriptor descriptor = new ControllerDescriptor
        {
            Name = "CardReaderController",
            Description = "Erlaubt den Webbasierten Zugriff auf das Kartenlesegerät.",
            Version = Assembly.GetExecutingAssembly().GetName().Version.ToString()
        };

        /// <summary>
        /// Static, so it is shared by every controller instance; Invoke holds it for the whole
        /// delegate, which serializes service calls coming from concurrent requests.
        /// </summary>
        private static readonly object LockObject = new object();

        #endregion

        #region Public methods

        /// <summary>
        /// Liefert die Beschreibung des Controllers.
        /// </summary>
        /// <returns>
        /// Die Controller-Beschreibung als <see cref="IControllerDescriptor"/>.
        /// </returns>
        public IControllerDescriptor GetControllerDescriptor()
        {
            // Version comes from the assembly containing this controller, so it changes only when
            // that assembly's version does.
            return descriptor;
        }

        [HttpGet]
        [ResponseType(typeof(string))]
        public HttpResponseMessage GetOfflinePath()
        {
            return Invoke(() =>
            {
                try
                {
                    // The stopwatch object is disposed when the block ends, both on return and
                    // when an exception leaves the block toward the catch below.
                    using (new ActionStopwatch())
                    {
                        var offlinePath = ServiceFactory.Resolve<ICardReaderService>().GetOfflinePath();
                        return new HttpResponseMessage(HttpStatusCode.OK)
                        {
                            Content = new StringContent(offlinePath, Encoding.UTF8, "text/plain")
                        };
                    }
                }
                catch (Exception exception)
                {
                    this.WriteError(exception);
                    // The status code comes from the exception's GetHttpStatusCode extension and
                    // is cast to HttpStatusCode; the response carries no body, so the client sees
                    // only the code.
                    return new HttpResponseMessage((HttpStatusCode)exception.GetHttpStatusCode());
                }
            });
        }

        [HttpGet]
        [ResponseType(typeof(List<DeviceData>))]
        public IHttpActionResult GetDevices()
        {
            return Invoke<IHttpActionResult>(() =>
            {
                try
                {
                    using (new ActionStopwatch())
                    {
                        // ToList enumerates the devices here, on the worker thread while the lock
                        // is held; a lazy sequence would otherwise be enumerated later during
                        // serialization, outside the lock and on another thread.
                        var devices = ServiceFactory.Resolve<ICardReaderService>().GetDevices().ToList();
                        this.WriteDebug($"Es wurden '{devices.Count}' Kartenlesegeräte ermittelt.");
                        return Ok(devices);
                    }
                }
                catch (Exception exception)
                {
                    this.WriteError(exception);
                    return StatusCode((HttpStatusCode)exception.GetHttpStatusCode());
                }
            });
        }

        [HttpGet]
        [ResponseType(typeof(string))]
        public HttpResponseMessage GetCurrentReader()
        {
            return Invoke(() =>
            {
                try
                {
                    using (new ActionStopwatch())
                    {
                        var currentReader = ServiceFactory.Resolve<ICardReaderService>().GetCurrentReader();
                        this.WriteDebug($"Standardkartenlesegerät '{currentReader}'");
                        return new HttpResponseMessage(HttpStatusCode.OK)
                        { Content = new StringContent(currentReader, Encoding.UTF8, "text/plain") };
                    }
                }
                catch (Exception exception)
                {
                    this.WriteError(exception);
                    return new HttpResponseMessage((HttpStatusCode)exception.GetHttpStatusCode());
                }
            });
        }

        [HttpGet]
        [ResponseType(typeof(string))]
        public HttpResponseMessage GetData(bool save = false, string bsnr = null, string lanr = null)
        {
            return Invoke(() =>
            {
                try
                {
                    using (new ActionStopwatch())
                    {
                        var data = ServiceFactory.Resolve<ICardReaderService>().GetData(save, bsnr, lanr);

                        // A null result becomes 204 No Content, which the client can tell apart
                        // from an error status; any non-null string, even an empty one, yields 200
                        // with a UTF-8 text/plain body.
                        if (data == null)
                        {
                            return new HttpResponseMessage(HttpStatusCode.NoContent);
                        }

                        this.WriteDebug($"Standardkartenlesegerät Daten ausgelesen: '{data}'");
                        return new HttpResponseMessage(HttpStatusCode.OK)
                        {
                            Content = new StringContent(data, Encoding.UTF8, "text/plain")
                        };
                    }
                }
                catch (Exception exception)
                {
                    this.WriteError(exception);
                    return new HttpResponseMessage((HttpStatusCode)exception.GetHttpStatusCode());
                }
            });
        }

        [HttpGet]
        [ResponseType(typeof(ushort))]
        public IHttpActionResult FindPortAutomatically(string uniqueName, ushort readerNumber = 1)
        {
            return Invoke<IHttpActionResult>(() =>
            {
                try
                {
                    using (new ActionStopwatch())
                    {
                        // readerNumber defaults to 1 when the query omits it; the port returned by
                        // the service is sent back as the 200 body.
                        var port = ServiceFactory.Resolve<ICardReaderService>().FindPortAutomatically(uniqueName, readerNumber);
                        this.WriteDebug($"Port '{port}' für Kartenlesegerät '{uniqueName}' ermittelt.");
                        return Ok(port);
                    }
                }
                catch (Exception exception)
                {
                    this.WriteError(exception);
                    return StatusCode((HttpStatusCode)exception.GetHttpStatusCode());
                }
            });
        }

        [HttpPost]
        [ResponseType(typeof(void))]
        public IHttpActionResult Setup(string uniqueName, ushort readerNumber = 1,
            ushort readerPortNumber = 150)
        {
            return Invoke<IHttpActionResult>(() =>
            {
                try
                {
                    using (new ActionStopwatch())
                    {
                        // Without explicit values, reader 1 on port 150 is configured for the
                        // given unique name.
                        ServiceFactory.Resolve<ICardReaderService>().Setup(uniqueName, readerNumber, readerPortNumber);
                        this.WriteDebug(
                            $"Gerät '{uniqueName} (Port: {readerPortNumber})' als Standardkartenlesegerät festgelegt.");
                        // 202 Accepted is returned once Setup has returned without throwing; no
                        // body is sent.
                        return StatusCode(HttpStatusCode.Accepted);
                    }
                }
                catch (Exception exception)
                {
                    this.WriteError(exception);
                    return StatusCode((HttpStatusCode)exception.GetHttpStatusCode());
                }
            });
        }

        [HttpGet]
        [ResponseType(typeof(IEnumerable<ClientDescriptor>))]
        public IHttpActionResult GetClientDescriptor()
        {
            return Invoke<IHttpActionResult>(() =>
            {
                try
                {
                    using (new ActionStopwatch())
                    {
                        var clientDescriptor = ServiceFactory.Resolve<ICardReaderService>().GetClientDescriptor();
                        if (clientDescriptor == null)
                        {
                            // A null descriptor yields 204 No Content instead of 200 with an empty
                            // body.
                            return StatusCode(HttpStatusCode.NoContent);
                        }

                        this.WriteDebug($"Beschreibung des Standardkartenlesegeräts: '{clientDescriptor}'");
                        return Ok(clientDescriptor);
                    }
                }
                catch (Exception exception)
                {
                    this.WriteError(exception);
                    return StatusCode((HttpStatusCode)exception.GetHttpStatusCode());
                }
            });
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Each call blocks the request thread until the worker finishes; callers pass no args, so
        /// DynamicInvoke runs the parameterless delegate and the cast to T recovers its return
        /// value.
        /// </summary>
        private T Invoke<T>(Func<T> method, params object[] args)
        {
            // Continuations of a completion source run synchronously on the worker thread by
            // default; the caller only waits on Result, so no continuation is scheduled elsewhere.
            var tcs = new TaskCompletionSource<T>();
            // A new thread is created per call rather than taken from the pool, because
            // SetApartmentState below only works on a thread that has not yet started.
            var worker = new Thread(() =>
            {
                try
                {
                    // Enter sits inside the try, so the finally releases the lock whether the
                    // delegate returns or throws.
                    Monitor.Enter(LockObject);

                    // DynamicInvoke wraps an exception thrown by the delegate in a
                    // TargetInvocationException, which is what reaches SetException; this happens
                    // only when an exception escapes a delegate's own catch block, such as from
                    // its error logging.
                    var result = (T)method.DynamicInvoke(args);
                    tcs.SetResult(result);
                }
                catch (Exception exception)
                {
                    tcs.SetException(exception);
                }
                finally
                {
                    Monitor.Exit(LockObject);
                }
            });
            // The apartment state must be set before Start; once the thread is running,
            // SetApartmentState throws.
            worker.SetApartmentState(ApartmentState.STA);
            worker.Start();

            // Result blocks until SetResult or SetException runs; a stored exception is rethrown
            // here wrapped in an AggregateException, which then propagates out of the action.
            return tcs.Task.Result;
        }

        #endregion
    }
}
