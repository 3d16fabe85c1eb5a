/*
 * Reacts to a discipline type change by sending the notification through the application hub
 * manager and then deleting the trials recorded under every result of that discipline. The send is
 * awaited before any deletion starts, and all deletions run inside one transaction opened on the
 * user entity repository's context.
 */
using System;
using System.Threading.Tasks;
using PritaRel.Application.Events;
using MediatR;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices;
using System.Threading;
using PritaRel.Shared;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Database.Application;
using PritaRel.Application.Hubs.ApplicationHub;
using System.Collections.Concurrent;

namespace PritaRel.Application.Services.DisciplineService
{
	class DisciplineTypeChangedHandler : INotificationHandler<DisciplineTypeChangedNotification>
	{
		private readonly ITrialService _trialService;
		private readonly IResultDomainService _resultDomainService;
		private readonly IUserEntityRepository _userEntityRepository;
		private readonly IApplicationHubManager _applicationHubManager;

		public DisciplineTypeChangedHandler(ITrialService trialService, IResultDomainService resultDomainService, IUserEntityRepository userEntityRepository, IApplicationHubManager applicationHubManager)
		{
			this._trialService = trialService;
			this._resultDomainService = resultDomainService;
			this._userEntityRepository = userEntityRepository;
			this._applicationHubManager = applicationHubManager;
		}

		public async Task Handle(DisciplineTypeChangedNotification notification, CancellationToken cancellationToken)
		{
			await this._applicationHubManager.SendDisciplineTypeChangedAsync(notification);
			// Runs only after the hub send completes, so if the send throws, no trials are
			// removed.
			await RemoveAllTrialsAsync(notification.DisciplineId);
		}

		private async Task RemoveAllTrialsAsync(int disciplineId)
		{
			// Groups every removal into one transaction; if any removal throws, the Commit below
			// is skipped.
			using (var transaction = _userEntityRepository.GetContext().BeginTransaction())
			{
				foreach (var result in await _resultDomainService.GetResultsFromDisciplineAsync(disciplineId))
				{
					// Trials are removed one result at a time, each call awaited before the next
					// begins.
					await _trialService.RemoveResultTrialsAsync(result.Id);
				}

				_userEntityRepository.GetContext().Commit(transaction);
			}
		}

	}

}
