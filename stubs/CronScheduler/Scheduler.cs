// Stand-in for CronScheduler.AspNetCore (not served here): only what DeviceProxy calls. It runs
// each registered job at the times its cron expression gives; Cronos parses the expressions.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Cronos;
using CronScheduler.Extensions.Scheduler;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CronScheduler.Extensions.Scheduler
{
    public interface IScheduledJob
    {
        string Name { get; }

        Task ExecuteAsync(CancellationToken cancellationToken);
    }

    public class SchedulerOptions
    {
        /// <summary>
        /// Five fields, or six when the first is seconds.
        /// </summary>
        public string CronSchedule { get; set; }
    }

    public interface ISchedulerRegistration
    {
        /// <summary>
        /// Adds the job, or replaces the one registered under the same Name.
        /// </summary>
        void AddOrUpdate(IScheduledJob job, SchedulerOptions options);
    }

    /// <summary>
    /// Checks twice a second which jobs are due, in local time, and starts each on the thread pool.
    /// </summary>
    public class Scheduler : BackgroundService, ISchedulerRegistration
    {
        private readonly ConcurrentDictionary<string, (IScheduledJob Job, CronExpression Cron, DateTimeOffset? Next)> _jobs = new();
        private readonly ILogger<Scheduler> _logger;

        public Scheduler(ILogger<Scheduler> logger)
        {
            _logger = logger;
        }

        public void AddOrUpdate(IScheduledJob job, SchedulerOptions options)
        {
            var fields = options.CronSchedule.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length;
            var cron = CronExpression.Parse(options.CronSchedule, fields == 6 ? CronFormat.IncludeSeconds : CronFormat.Standard);
            _jobs[job.Name] = (job, cron, cron.GetNextOccurrence(DateTimeOffset.Now, TimeZoneInfo.Local));
            _logger.LogInformation("Job {0} scheduled at '{1}'", job.Name, options.CronSchedule);
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                var now = DateTimeOffset.Now;
                foreach (var (name, entry) in _jobs)
                {
                    if (entry.Next <= now && _jobs.TryUpdate(name, (entry.Job, entry.Cron, entry.Cron.GetNextOccurrence(now, TimeZoneInfo.Local)), entry))
                    {
                        _ = Task.Run(() => RunAsync(entry.Job, stoppingToken));
                    }
                }

                await Task.Delay(500, stoppingToken).ContinueWith(_ => { });
            }
        }

        private async Task RunAsync(IScheduledJob job, CancellationToken cancellationToken)
        {
            try
            {
                await job.ExecuteAsync(cancellationToken);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Job {0} failed", job.Name);
            }
        }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class SchedulerServiceCollectionExtensions
    {
        public static IServiceCollection AddScheduler(this IServiceCollection services)
        {
            services.AddSingleton<Scheduler>();
            services.AddSingleton<ISchedulerRegistration>(s => s.GetRequiredService<Scheduler>());
            services.AddHostedService(s => s.GetRequiredService<Scheduler>());
            return services;
        }
    }
}
