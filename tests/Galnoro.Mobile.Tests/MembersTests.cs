/*
 * Drives the app through TestApp commands for the members, info and edit tabs of the seed group
 * with id 1, "Polla de la oficina", and checks the screen text that each Do returns. Each test
 * starts its own app, most signed in as the owner. Some data is changed directly through services
 * resolved from ServiceRegister, before or between screen steps. The ranking test relies on a
 * first page of ten rows, so the eight added accounts plus the four seed members fill two pages.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using Galnoro.Mobile.Core.Services;
using Galnoro.Mobile.Core.ViewModels;
using Xunit;

namespace Galnoro.Mobile.Tests
{
    /// <summary>
    /// A group's members, their points, invitations and removals; the info and edit
    /// tabs.
    /// </summary>
    public class MembersTests
    {
        /// <summary>
        /// The ranking must show each member's rank, name and points, load its second page on
        /// demand, and open a points detail for a row.
        /// </summary>
        [Fact]
        public async Task RankingPagesAndShowsEachMembersPoints()
        {
            using var app = TestApp.Start(signedInAs: "ana@example.com");
            // Eight new accounts join the seed group, twelve members in all.
            var emails = Enumerable.Range(1, 8).Select(i => $"nuevo{i}@example.com").ToArray();
            foreach (var email in emails)
            {
                await ServiceRegister.Instance.Resolve<IUserService>().InsertUserAsync(new NewUserModel { Name = "Nuevo " + email[5], Email = email, Password = TestApp.Password });
            }
            // Inviting all eight to group 1 is what brings the member count to twelve before the
            // tab is opened.
            await ServiceRegister.Instance.Resolve<IGroupService>().InviteUsersAsync(1, emails);
            app.OpenGroup("Polla de la oficina");

            // The first page holds rows #1 to #10, so #11 is absent until "Ver más" loads the rest
            // and the button goes away.
            var screen = app.Do("tap Integrantes");
            Assert.Contains("Actualizado: ", screen);
            Assert.Contains("#1 1. | Luis Pérez | 16", screen);
            Assert.Contains("#10 ", screen);
            Assert.DoesNotContain("#11 ", screen);
            screen = app.Do("tap Ver más");
            Assert.Contains("#12 ", screen);
            Assert.DoesNotContain("(Ver más)", screen);

            // Luis Pérez leads with 16 points; his detail lists each scored match, here an exact
            // score of 3-0 worth 5 points.
            screen = app.Do("item 1");
            Assert.Contains("[PointsDetailsView]", screen);
            Assert.Contains("Marcador exacto: Brasil 3 - 0 Paraguay (marcador 3-0) | 5 pts", screen);
            Assert.DoesNotContain("no tiene puntos", screen);
            // Closing the detail returns to the ranking, so "item 12" is read from the full
            // two-page list.
            app.Do("tap ico_close");
            Assert.Contains("no tiene puntos en este grupo", app.Do("item 12"));
        }

        [Fact]
        public void OwnerInvitesAndRemovesMembers()
        {
            // The owner sees the add and remove controls that the invite and removal steps below
            // use.
            using var app = TestApp.Start(signedInAs: "ana@example.com");
            app.OpenGroup("Polla de la oficina");
            app.Do("tap Integrantes");

            app.Do("tap Agregar jugador");
            // A malformed address is refused by the form with a dialog, and the form stays open so
            // field 1 can be corrected.
            app.Do("type 1 sofia@example");
            Assert.Contains("Valida que todos los correos", app.Do("tap Invitar"));
            app.Do("ok");
            app.Do("type 1 sofia@example.com");
            // Field 3 gets an email with no account; the success toast still appears and the
            // invite form closes.
            app.Do("type 3 nadie@example.com");
            var screen = app.Do("tap Invitar");
            Assert.Contains("[toast] Invitaciones enviadas correctamente", screen);
            Assert.DoesNotContain("[InviteUsersView]", screen);

            // Pedro is the fourth row; a removal reads the list again, with the invited Sofía.
            Assert.Contains("[dialog] Confirmación", app.Do("tap ico_remove.png #4"));
            // Cancelling the confirmation leaves the list unchanged, with Pedro still in it.
            Assert.Contains("Pedro Díaz", app.Do("cancel"));
            app.Do("tap ico_remove.png #4");
            screen = app.Do("ok");
            Assert.Contains("[toast] Integrante eliminado correctamente", screen);
            Assert.Contains("Sofía Ruiz", screen);
            Assert.DoesNotContain("Pedro Díaz", screen);
            // Counts rows starting with "#": four seed members minus Pedro plus Sofía gives four;
            // the address with no account adds no row.
            Assert.Equal(4, screen.Split('\n').Count(l => l.StartsWith("#")));
        }

        [Fact]
        public async Task MemberReadsTheInfoAndTheOwnersEditsReachTheServer()
        {
            // A plain member sees the rewards and the podium date but not the owner's settings
            // section.
            using (var member = TestApp.Start(signedInAs: "luis@example.com"))
            {
                member.OpenGroup("Polla de la oficina");
                var info = member.Do("tap Info");
                Assert.Contains("#6 Goleador | 8 puntos", info);
                Assert.Contains("Fecha límite de podium", info);
                Assert.DoesNotContain("Ajustes de tu grupo", info);
            }

            // The member's app is disposed first, so this owner app is the only one running for
            // the rest of the test.
            using var app = TestApp.Start(signedInAs: "ana@example.com");
            var groups = ServiceRegister.Instance.Resolve<IGroupService>();
            app.OpenGroup("Polla de la oficina");
            var screen = app.Do("tap Info");
            // The group has started: its reward points are locked.
            Assert.Contains("#1 [7] switch: on (disabled) | Marcador exacto", screen);
            // Switch 7 is disabled, so the phone refuses to toggle it.
            Assert.Contains("that input is disabled", app.Do("toggle 7"));

            // Field 1 is the name and field 4 the minutes before a bid is saved; toggling switch 3
            // then shows the update toast.
            app.Do("type 1 Polla de la casa");
            app.Do("type 4 20");
            Assert.Contains("[toast] Grupo actualizado correctamente", app.Do("toggle 3"));
            // After the wait, reading the group back through the service shows that all three
            // edits reached the server, including switch 3 as ShowBidsBeforeStarting.
            app.Do("wait 1.5");
            var group = await groups.GetById(1);
            Assert.Equal("Polla de la casa", group.Name);
            Assert.Equal(20, group.MinutesBeforeSavingBid);
            Assert.True(group.ShowBidsBeforeStarting);

            // The podium date may change three times; this fourth change is refused.
            for (var i = 1; i <= 3; i++)
            {
                // Three updates through the service use up the allowed changes, the last one
                // setting the date to today plus three days.
                await groups.UpdateGroupPropertyAsync(1, "rewardsClosingDate", DateTime.UtcNow.AddDays(i).ToString());
            }
            // Field 5 takes a date five days ahead; after the 2.5-second wait a warning dialog
            // appears, and confirming it sends the change that the server refuses.
            app.Do("date 5 " + DateTime.Now.AddDays(5).ToString("yyyy-MM-dd"));
            Assert.Contains("[dialog] Advertencia", app.Do("wait 2.5"));
            screen = app.Do("ok");
            Assert.Contains("[dialog] Error: La fecha límite del podium solo se puede cambiar 3 veces", screen);
            // No loading overlay remains after the error dialog.
            Assert.DoesNotContain("[loading]", screen);
            // The stored date is still the third update's day.
            Assert.Equal(DateTime.UtcNow.AddDays(3).Date, (await groups.GetById(1)).RewardsClosingDate.Date);

            // A league with no awards configured gives the edit tab no award rows.
            group = await groups.GetById(1);
            // The league's Rewards value is read as text; an empty string is what the edit view
            // model receives here.
            group.League.Rewards = string.Empty;
            // The view model is resolved from the register and initialized directly with the
            // changed group, without opening any page.
            var edit = ServiceRegister.Instance.Resolve<GroupDetailEditViewModel>();
            await edit.InitializeAsync(group);
            Assert.Empty(edit.Rewards);
        }
    }
}
