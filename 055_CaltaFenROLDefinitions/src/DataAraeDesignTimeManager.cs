/*
 * Turns data areas on and off at design time and reads their definitions. Activation first
 * publishes parameters into the area, then sets and saves the Active flag. Deactivation first
 * clears the area, then clears and saves the flag. Reads go straight to a server-typed data area
 * DAO.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.Definitions
{
    public class DataAraeDesignTimeManager : IDataAreaDesignTimeManager
    {
        /// <summary>
        /// All reads and writes go to the data area tables for ParamType.Server.
        /// </summary>
        private IDataAreaDefineDAO m_dataAreadDAO = new DataAreaDefineLocalDAO(ParamType.Server);
        private IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }

        #region IDataAreaDesignTimeManager 成员

        /// <summary>
        /// An area that is already active is left untouched. If InitArea throws, the flag stays
        /// false and nothing is written, so a failed publish leaves the stored record inactive.
        /// </summary>
        public void ActivateDataArea(DataAreaDefine dataArea)
        {
            if (dataArea.Active)
            {
                return;
            }

            //init
            this.InitArea(dataArea);

            //update
            dataArea.InteralSetActive(true);
            m_dataAreadDAO.UpdateDataArea(dataArea);
        }

        /// <summary>
        /// This mirrors ActivateDataArea. If clearing the area throws, the Active flag and the
        /// stored row stay unchanged.
        /// </summary>
        public void DeactivateDataArea(DataAreaDefine dataArea)
        {
            if (!dataArea.Active)
            {
                return;
            }

            //clear
            this.ClearArea(dataArea);

            //update
            dataArea.InteralSetActive(false);
            m_dataAreadDAO.UpdateDataArea(dataArea);
        }

        public DataAreaDefine QueryDataAreaByCode(string dataAreaCode)
        {
            return m_dataAreadDAO.GetDataAreaByCode(dataAreaCode);
        }

        public List<DataAreaDefine> GetAllActiveDataAreas()
        {
            return m_dataAreadDAO.GetAllActiveDataAreas();
        }

        public List<DataAreaDefine> GetAllDataAreas()
        {
            return m_dataAreadDAO.GetAllDataArea();
        }

        #endregion

        #region private method
        private void ClearArea(DataAreaDefine area)
        {
            IParameterPublish publisher = DataDefinitionsManagerFactory.NewPublisher();
            // ClearDataArea reports failure by returning false, and the publisher's collected
            // error and warning messages become the exception text.
            if (!publisher.ClearDataArea(area))
            {
                throw new Exception(publisher.GetPublishErrorAndWarningMessage());
            }
        }

        /// <summary>
        /// Publishes only to the given area and without parameter sync; like ClearArea, a failed
        /// publish job is turned into an exception.
        /// </summary>
        private void InitArea(DataAreaDefine area)
        {
            IParameterPublish publisher = DataDefinitionsManagerFactory.NewPublisher();
            publisher.PublisAssignedAreaOnly = true;
            publisher.NoSyncParameter = true;
            // The publish call yields a value whose job state is looked up. Any result code other
            // than zero counts as failure.
            if (JobStateManager.GetJobState(publisher.PublishParameterToDataArea(area)).ResultCode != 0)
            {
                throw new Exception(publisher.GetPublishErrorAndWarningMessage());
            }
        }


        #endregion
    }
}
