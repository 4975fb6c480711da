/*
 * Drives the look of one research node: learned, in-progress and available markers, a level
 * counter, and grey or normal rendering of its textures and labels. UpdateProperties copies the
 * marker and label references from a Veltelix content container, and the Update methods toggle
 * them from the learned flag and RQData. Two static materials, shared by every instance, are
 * created on the first Awake and swapped onto labels by UpdateLabels. Textures switch between
 * colored and BW shaders in UpdateSkinAndArrows.
 */
using UnityEngine;

namespace Veltelix
{
    public class ResearchContextBinding : global::ResearchContextBinding
    {
        protected override string ResearchBlockName
        {
            // Name of the child transform holding the node's textures, looked up in
            // UpdateSkinAndArrows.
            get { return "Skin"; }
        }

        protected override void InitScrollableParametersInternal()
        {
        }

        public UILabel Level;

        public GameObject IsLearnedSmall;
        public GameObject IsLearnedBig;

        public GameObject NotLearned;
        public GameObject CanBeResearched;

        private UILabel[] _labels;
        /// <summary>
        /// These are created once for all instances, so the labels of every node share the same two
        /// material objects.
        /// </summary>
        private static Material BWMat;
        private static Material NormMat;

        public override void Awake()
        {
            // Only the first Awake builds the materials, and it builds both at once, so NormMat is
            // set whenever BWMat is.
            if (BWMat == null)
            {
                BWMat = new Material(Shader.Find("Unlit/BW Text"));
                NormMat = new Material(Shader.Find("Unlit/Text"));
            }

            base.Awake();
        }
		
        protected override void InitInternal()
        {
            base.InitInternal();
            LevelCaption.text   =   Language.Researches_Dialog.Level;
        }

        protected override void UpdateIsLearned(bool userHasResearch)
        {
            // Without these markers nothing is changed, including the timer.
            if (NotLearned == null || IsLearnedSmall == null || IsLearnedBig == null)
            {
                return;
            }

            // A learned node shows the small marker, or the big one when RQData is present.
            if (userHasResearch)
			{
				NotLearned.SetActive(false);
			    IsLearnedSmall.SetActive(RQData == null);
                IsLearnedBig.SetActive(RQData != null);
			}
			else
			{
				NotLearned.SetActive(true);
				IsLearnedSmall.SetActive(false);
                IsLearnedBig.SetActive(false);
			}

            // RQData overrides the learned branch: it shows the big marker, hides the research
            // hint, and shows the timer with the remaining time. For example, a node that is not
            // learned but has RQData leaves NotLearned and the big marker both active.
            if (RQData != null)
            {
                IsLearnedSmall.SetActive(false);
                IsLearnedBig.SetActive(true);
                CanBeResearched.SetActive(false);
                TimerContainer.SetActive(true);
                TimerValue.text = Helper.SecondsToString(RQData.RemainingTime, " ");
            }
            else
            {
                TimerContainer.SetActive(false);
            }
        }

		protected override void UpdateSkinAndArrows(bool userHasResearch, DictionaryInfo.Research research)
		{
			Transform block = transform.Find(ResearchBlockName);
			if (block != null)
			{
				var texs = block.GetComponentsInChildren<UITexture>(true);
				// Learned nodes use the colored shader, and all others use the BW one.
				var shader = userHasResearch ? Shader.Find("Unlit/Transparent Colored") : Shader.Find("Unlit/BW");
				for (int i = 0; i < texs.Length; i++)
				{
					var tex = texs[i];
					// The loop stops at the first texture already on the target shader, compared
					// by name. Only the textures before it are switched.
					if (tex.shader && tex.shader.name == shader.name)
					{
						break;
					}
					texs[i].shader = shader;
				}
			}

			Transform arrow = transform.Find("Arrows");
			if (arrow != null)
			{
				// Requirements are checked for the next level, capped at the maximum. Level 2 of 5
				// checks level 3, and level 5 of 5 checks level 5.
				bool missingRequirements = DataHelper.GetUpgradeResearchesRequirementProblems(ResearchType, ResearchLevel >= research.MaxLevel ? research.MaxLevel : ResearchLevel + 1, -1);
				// Arrows go grey only when requirements are missing and the research is not
				// learned.
				var shader = missingRequirements && !userHasResearch ? Shader.Find("Unlit/BW") : Shader.Find("Unlit/Transparent Colored");
				var texs = arrow.GetComponentsInChildren<UITexture>(true);
				for (int i = 0; i < texs.Length; i++)
				{
					var tex = texs[i];
					if (tex.shader && tex.shader.name == shader.name)
					{
						break;
					}
					texs[i].shader = shader;
				}
			}

		}

        protected override void UpdateLabels(bool learned)
        {
            // Labels, including inactive ones, are collected once and reused on later calls.
            if (_labels == null)
            {
                _labels = GetComponentsInChildren<UILabel>(true);
            }

            Material mat = learned ? NormMat : BWMat;

            for (int i = 0; i < _labels.Length; i++)
            {
                UILabel lbl = _labels[i];
                // Same early stop as for textures: the first label already using the target shader
                // ends the pass.
                if (lbl.material && lbl.material.shader && lbl.material.shader.name == mat.shader.name)
                {
                    break;
                }
                _labels[i].material = mat;
            }
        }

        protected override void UpdateLevel()
        {
            if (Level == null)
            {
                return;
            }

            // Shows the current level over the maximum level, for example 3/10.
            Level.text  =   string.Format("{0}/{1}", ResearchLevel, DictionaryResearch.MaxLevel);
        }

        protected override void UpdateCanBeResearched(int maxLevel, DictionaryInfo.Condition problems)
        {
            if (CanBeResearched == null)
            {
                return;
            }

            // Shown only below the maximum level and with no unmet requirements. A null condition
            // counts as having none.
            CanBeResearched.SetActive(ResearchLevel < maxLevel && (problems == null || problems.Requirements.Count == 0));
        }

        protected override void UpdateProperties(global::ResearchContentContainer container)
        {
            base.UpdateProperties(container);

            var cont    =   container as ResearchContentContainer;
            // Other container types leave these references as they were.
            if (!cont)
            {
                return;
            }
            Level               =   cont.Level;
            IsLearnedSmall      =   cont.IsLearnedSmall;
            IsLearnedBig        =   cont.IsLearnedBig;
            NotLearned          =   cont.NotLearned;
            CanBeResearched     =   cont.CanBeResearched;
        }
    }
}
