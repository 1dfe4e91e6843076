/*
 * Checks the Premios tab of the seed group as its owner: picking a top scorer and a champion
 * through the selector views, saving them, seeing them again after reopening the group, comparing
 * with the other members, and the lock once the podium date has passed. The last test builds both
 * selector view models with null dependencies and calls InitializeAsync directly, so the award
 * type is refused before any service is needed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Galnoro.Mobile.Core.Exceptions;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.ViewModels;
using Xunit;

namespace Galnoro.Mobile.Tests
{
    /// <summary>
    /// A member's award picks, saved to the server, compared with the others', locked after
    /// the podium date.
    /// </summary>
    public class RewardsTests
    {
        [Fact]
        public void ScorerAndChampionArePickedSavedAndCompared()
        {
            using var app = TestApp.Start(signedInAs: "ana@example.com");
            app.OpenGroup("Polla de la oficina");
            // Before any pick, row 1 shows its placeholder with Andrés Mora, and no Asistente
            // award is listed.
            var screen = app.Do("tap Premios");
            Assert.Contains("<Goleador Cambiar>", screen);
            Assert.Contains("[1] Sin seleccionar: Andrés Mora", screen);
            Assert.DoesNotContain("Asistente", screen);

            // The scorer list holds at least sixteen players, and typing "Nu" narrows it to one.
            Assert.Contains("#16 Tomás Ferreyra", app.Do("tap Goleador"));
            screen = app.Do("type 1 Nu");
            Assert.Contains("#1 Gabriel Nunes", screen);
            Assert.DoesNotContain("#2 ", screen);
            app.Do("item 1");
            // Saving returns to Premios with the new pick in row 1.
            Assert.Contains("[1] Sin seleccionar: Gabriel Nunes", app.Do("tap Guardar"));

            Assert.Contains("[TeamSelectorView]", app.Do("tap Campeón"));
            app.Do("item 2");
            Assert.Contains("[3] Sin seleccionar: Brasil", app.Do("tap Guardar"));
            // Each save records one RewardsSaved event, two in all.
            Assert.Equal(2, Microsoft.AppCenter.Analytics.Analytics.Events.Count(e => e.StartsWith("RewardsSaved")));

            // Going back and reopening the group shows that both picks are kept.
            app.Do("back");
            app.OpenGroup("Polla de la oficina");
            screen = app.Do("tap Premios");
            Assert.Contains("[1] Sin seleccionar: Gabriel Nunes", screen);
            Assert.Contains("[3] Sin seleccionar: Brasil", screen);

            screen = app.Do("tap Comparar");
            Assert.Contains("== [ComparePlayersView] ==", screen);
            // Compare lists each member with their scorer pick; María has none.
            Assert.Contains("#1 Ana Gómez | Gabriel Nunes", screen);
            Assert.Contains("#3 María López | Sin seleccionar", screen);
        }

        [Fact]
        public async Task PicksAreLockedAfterThePodiumDate()
        {
            using var app = TestApp.Start(signedInAs: "ana@example.com");
            // The podium date is set one minute in the past.
            await ServiceRegister.Instance.Resolve<IGroupService>().UpdateGroupPropertyAsync(1, "rewardsClosingDate", DateTime.UtcNow.AddMinutes(-1).ToString());
            // The list is read again so that the group carries the new date.
            app.Do("tap Activas");
            app.OpenGroup("Polla de la oficina");

            var screen = app.Do("tap Premios");
            // Rows are shown disabled, and tapping one shows a time-up dialog instead of the
            // selector.
            Assert.Contains("[1] Sin seleccionar: Andrés Mora (disabled)", screen);
            screen = app.Do("tap Goleador");
            Assert.Contains("[dialog] Tiempo cumplido: El tiempo limite para ingresar estos datos ya se cumplió", screen);
            Assert.DoesNotContain("[PlayerSelectorView]", screen);
        }

        [Fact]
        public async Task AnUnknownAwardTypeIsRefused()
        {
            // The tuple passes a group id, a member and an award type text that both view models
            // refuse.
            var parameter = (1, new GroupUserModel(), "Goleadores");

            var player = await Assert.ThrowsAsync<GalnoroException>(() => new PlayerSelectorViewModel(null, null, null, null, null, null).InitializeAsync(parameter));
            var team = await Assert.ThrowsAsync<GalnoroException>(() => new TeamSelectorViewModel(null, null, null, null, null, null).InitializeAsync(parameter));

            Assert.Equal(GalnoroExceptionCode.InvalidRewardType, player.Code);
            Assert.Equal(GalnoroExceptionCode.InvalidRewardType, team.Code);
        }
    }
}
