/*
 * Fixed form-validation minimums and animation timings; FadeViewBehavior uses the fade timing as
 * its default Duration.
 */
namespace Normevia.AppSystem {
    public static class AppConst {

        public static class FormValidation {
            public const int LOGIN_MIN_LENGTH = 3;
            public const int PASSWORD_MIN_LENGTH = 3;
            public const int NAME_MIN_LENGTH = 3;
            public const int SURE_NAME_MIN_LENGTH = 3;
        }

        public static class UI {
            /// <summary>
            /// Milliseconds, since FadeTo reads its length argument in milliseconds.
            /// </summary>
            public const uint FADE_ANIMATION_DURATION = 250;
            public const uint NEXT_ANIMATION_WAIT_DURATION = 300;
        }

    }
}
