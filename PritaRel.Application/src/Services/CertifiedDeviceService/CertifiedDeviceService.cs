/*
 * Both queries fetch the full certified-device list from the remote data service on each call,
 * keep one device type whose ValidTo is not before today's local date, and order the rest by
 * Owner.
 */
using PritaRel.Application.WebServices;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.CertifiedDeviceService
{
	internal class CertifiedDeviceService : ICertifiedDeviceService, IApplicationService
	{
		private readonly IRemoteDataService _remoteDataService;

		public CertifiedDeviceService(IRemoteDataService remoteDataService)
		{
			_remoteDataService = remoteDataService;
		}

		public async Task<IEnumerable<CertifiedDevice>> GetCameraCertifiedDevicesAsync()
		{
			var devices = await _remoteDataService.GetCertifiedDevicesAsync();
			// Comparing with the date part means a ValidTo of today at midnight still counts as
			// valid for the whole day.
			return devices.Where(x => x.ValidTo >= DateTime.Now.Date && x.DeviceType == CertifiedDeviceType.Camera)
				.OrderBy(x => x.Owner);
		}

		public async Task<IEnumerable<CertifiedDevice>> GetWindspeedCertifiedDevicesAsync()
		{
			var devices = await _remoteDataService.GetCertifiedDevicesAsync();
			return devices.Where(x => x.ValidTo >= DateTime.Now.Date && x.DeviceType == CertifiedDeviceType.Windspeed)
				.OrderBy(x => x.Owner);
		}
	}
}
